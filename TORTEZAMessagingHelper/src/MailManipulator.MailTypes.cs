// ReSharper disable once CheckNamespace
namespace TORTEZA.MessagingHelper
{
    using System;

    /// <summary>
    /// The mail manipulator.
    /// </summary>
    public partial class MailManipulator
    {
        /// <summary>
        /// Converts a list of coded mail types into their names.
        /// </summary>
        /// <param name="mailTypes">The mail types<see cref="string"/></param>
        /// <returns>The <see cref="string"/></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ResolveMailTypes(string mailTypes)
        {
            // On any exception this returned value keeps only the names added before the failure,
            // with its trailing ';' trimmed at the end. A null input fails at the first Contains,
            // so the result is an empty string.
            var result = "";

            try
            {
                // If the input already holds a name or the word "mixed", it is passed through
                // unchanged. The collapse checks below still run on it. Only inputs with none of
                // these words are decoded as coded entries.
                if (!(!mailTypes.Contains("incoming") &&
                      !mailTypes.Contains("external") &&
                      !mailTypes.Contains("sent") &&
                      !mailTypes.Contains("internal") &&
                      !mailTypes.Contains("incomingnotsp") &&
                      !mailTypes.Contains("externalnotsp") &&
                      !mailTypes.Contains("sentnotsp") &&
                      !mailTypes.Contains("internalnotsp")) ||
                    mailTypes.Contains("mixed"))
                {
                    result = mailTypes;
                }
                else
                {
                    // Each ';'-separated entry must hold a '.' followed by a code. For example,
                    // "a.1;b.3" gives "incoming;sent;". An entry with no '.' (including the empty
                    // entry left by a trailing ';') makes parts[1] throw. This jumps to the catch,
                    // so the collapse checks below are skipped for that input.
                    var entries = mailTypes.Split(';');

                    foreach (var entry in entries)
                    {
                        var parts = entry.Split('.');
                        // Only the text after the first '.' is compared. Any further dot-separated
                        // parts are ignored, and a code outside the cases below adds nothing.
                        switch (parts[1])
                        {
                            case "1":
                                result += "incoming;";
                                break;
                            case "2":
                                result += "external;";
                                break;
                            case "3":
                                result += "sent;";
                                break;
                            case "4":
                                result += "internal;";
                                break;
                            case "5":
                                result += "incomingnotsp;";
                                break;
                            case "6":
                                result += "externalnotsp;";
                                break;
                            // Code "0" maps to sentnotsp here. No code in this switch yields
                            // internalnotsp, so that name only appears through the collapse below
                            // or a passed-through input.
                            case "0":
                                result += "sentnotsp;";
                                break;
                        }
                    }
                }

                // These substring checks also match the notsp variants, because each plain name is
                // contained in its notsp form. The check for mixednotsp below therefore looks for
                // each plain name with its ';', which its notsp form does not hold.
                if (result.Contains("incoming") &&
                    result.Contains("external") &&
                    result.Contains("sent") &&
                    result.Contains("internal") &&
                    result.Contains("incomingnotsp") &&
                    !result.Contains("externalnotsp") &&
                    !result.Contains("sentnotsp")
                )
                {
                    // Example: "incoming;external;sent;internal;incomingnotsp;" matches every
                    // condition and is replaced by the single name "internalnotsp". The whole list
                    // is dropped, not just part of it.
                    result = "internalnotsp";
                }

                // Appending ';' lets the last plain name match even when the result has no
                // trailing separator, as with a passed-through input. internalnotsp does not block
                // this case. For example, "externalnotsp;sentnotsp;" becomes "mixednotsp".
                if (!(result + ";").Contains("incoming;") &&
                    !(result + ";").Contains("external;") &&
                    !(result + ";").Contains("sent;") &&
                    !(result + ";").Contains("internal;") &&
                    !result.Contains("incomingnotsp") &&
                    result.Contains("externalnotsp") &&
                    result.Contains("sentnotsp")
                )
                {
                    result = "mixednotsp";
                }
            }
            catch (Exception ex)
            {
                this.m_objLogFile.Error(this.LogPrefix + "(): ", ex);
            }

            // Removes the separator left after the last decoded name. Passed-through input loses
            // any trailing ';' too.
            return result.TrimEnd(';');
        }

        /// <summary>
        /// Gets the short code of a numeric mail type.
        /// </summary>
        /// <param name="mailType">The mail type<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetMailTypeCode(int mailType)
        {
            var code = "";

            try
            {
                // The switch compares the decimal text of the number. So 0, negatives and anything
                // above 7 fall through and return an empty string.
                switch (mailType.ToString())
                {
                    case "1":
                        code = "inc";
                        break;
                    case "2":
                        code = "ext";
                        break;
                    case "3":
                        code = "snt";
                        break;
                    case "4":
                        code = "int";
                        break;
                    // Values 5, 6 and 7 all share the code "mix". A caller cannot tell them apart
                    // from the returned code.
                    case "5":
                    case "6":
                    case "7":
                        code = "mix";
                        break;
                }
            }
            catch (Exception ex)
            {
                this.m_objLogFile.Error(this.LogPrefix + "(): ", ex);
            }

            return code;
        }

        /// <summary>
        /// Turns a list of mail types into a readable enumeration.
        /// </summary>
        /// <param name="mailTypes">The mail types<see cref="string"/></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormatMailTypeList(ref string mailTypes)
        {
            string[] entries = null;
            var text = string.Empty;
            try
            {
                // The caller's variable is trimmed before the split. If a later step throws, the
                // variable keeps this trimmed text rather than its original value. A null input
                // throws here and is left null.
                mailTypes = mailTypes.Trim();
                entries = mailTypes.Split(';');
                foreach (var entry in entries)
                {
                    // Digit entries are matched exactly first. There is no digit for
                    // internalnotsp, and "0" means sentnotsp.
                    if (entry.Equals("0"))
                    {
                        text += "sentnotsp";
                    }
                    else if (entry.Equals("1"))
                    {
                        text += "incoming";
                    }
                    else if (entry.Equals("2"))
                    {
                        text += "external";
                    }
                    else if (entry.Equals("3"))
                    {
                        text += "sent";
                    }
                    else if (entry.Equals("4"))
                    {
                        text += "internal";
                    }
                    else if (entry.Equals("5"))
                    {
                        text += "incomingnotsp";
                    }
                    else if (entry.Equals("6"))
                    {
                        text += "externalnotsp";
                    }
                    else
                    {
                        // Short codes are matched case-insensitively through ToLower. "INC" and
                        // "inc" both give "incoming".
                        switch (entry.ToLower())
                        {
                            case "inc":
                                text += "incoming";
                                break;
                            case "ext":
                                text += "external";
                                break;
                            case "snt":
                                text += "sent";
                                break;
                            case "int":
                                text += "internal";
                                break;
                            case "incnotsp":
                                text += "incomingnotsp";
                                break;
                            case "extnotsp":
                                text += "externalnotsp";
                                break;
                            case "sntnotsp":
                                text += "sentnotsp";
                                break;
                        }
                    }

                    // A comma follows every entry, even one that matched nothing. So "1;x;3"
                    // yields "incoming,,sent," with an empty slot in the middle.
                    text += ",";
                }

                // Trim removes commas only at the ends, such as those from an unmatched first or
                // last entry or a trailing ';'. Empty slots in the middle stay.
                text = text.Trim(',');

                // With a single name there is no comma, so the text is used as is without " or ".
                if (text.Contains(","))
                {
                    // Example: "1;3;4" becomes "incoming,sent,internal". Here lastPart is
                    // ",internal", so the result is "incoming,sent or internal". Only the last
                    // comma is replaced.
                    var lastPart = text.Substring(text.LastIndexOf(','), text.Length - text.LastIndexOf(','));
                    // The left part keeps any empty slot before the last comma. For example,
                    // "incoming,,sent" becomes "incoming, or sent".
                    text = text.Substring(0, text.LastIndexOf(',')) + " or " + lastPart.Replace(",", "");
                }

                // The caller's variable receives the readable list only when every step succeeded.
                mailTypes = text;
            }
            catch (Exception ex)
            {
                this.m_objLogFile.Error(this.LogPrefix + "(): ", ex);
            }
        }
    }
}
