/*
 * Converts RTF message bodies into HTML, rewrites inline image tags to content-ID references,
 * deletes temporary attachment files and writes readable recurrence text onto appointments and
 * tasks. RTF goes through three steps in order: ParseRtf builds a group tree,
 * InterpretRtfAndConvertImages turns it into a document, and ConvertRtfToHtml renders that
 * document as HTML. Each step takes its options from a new ProgramSettings instance. The RTF steps
 * log failures through m_objLogFile and return null, so each caller must check for null before the
 * next step. The attachmentFiles list and the logger are the only state shared with the rest of
 * the class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using System.Runtime.CompilerServices;

using log4net;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using System.Text.RegularExpressions;

namespace TORTEZA.MessagingHelper
{
    public partial class MailManipulator
    {
        /// <summary>
        /// Points each img tag in the body at a content ID, matching the tag's position to a key in
        /// p_contentIDHash. Tags are found in the original body and counted from zero, and that
        /// count is the key. For example, a body with two img tags and a table {0:"img1", 1:"img2"}
        /// ends with &lt;img src= "cid:img1"&gt; and &lt;img src= "cid:img2"&gt;. The new tag has
        /// no attributes other than src. Any error in the outer loop is swallowed, and the body
        /// keeps whatever changes were made before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void parseImgTagForInlineImages(ref string p_htmlBody, ref Hashtable p_contentIDHash)
        {
            try
            {
                // The key is a boxed int, so the table's keys must be int values; a key stored as
                // the string "0" or a long 0 is never found.
                int imageNumber = 0;
                string imageSource = string.Empty;
                // The first pattern matches a whole img tag that has a src attribute after
                // whitespace. The second finds the src value inside it, and the whole matched tag
                // is then replaced by a new one.
                string pattern = @"<img\b[^<>]*(?:(?<=\s)src=['""]?[^'"" >]*)[^<>]*>";
                String imgFilter = @"(?<=\s)src=['""]?(?<src>[^'"" >]*)";
                // IgnoreCase lets upper-case tags such as <IMG SRC=...> match as well.
                RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace;
                Regex objRegEx = new Regex(pattern, options);

                // The matches are collected from the body before any change, so tags inserted by
                // this loop are never matched again.
                MatchCollection Matches = objRegEx.Matches(p_htmlBody);
                //would return Match will be of type img tag
                foreach (Match imgTag in Matches)
                {
                    // A tag counts only if this second pattern finds a src attribute in it. The
                    // named src group is not read; only the fact that a match exists matters.
                    objRegEx = new Regex(imgFilter, options);
                    MatchCollection srcMatches = objRegEx.Matches(imgTag.Value);
                    foreach (Match imgSrc in srcMatches)
                    {
                        // Only the first src match that gets through without an exception is used.
                        // If a replacement throws, the next src match of the same tag is tried
                        // with the same key.
                        imageSource = string.Empty;
                        try
                        {
                            // If the key is missing, the Hashtable indexer returns null and the
                            // cast keeps it null, so the new tag reads cid: followed by nothing. A
                            // value that is not a string throws and is handled by the catch below.
                            imageSource = (string)p_contentIDHash[imageNumber];
                            string imgTagNewValue = "<img src= \"cid:" + imageSource + "\">";
                            // Only the first occurrence of this tag that is still in the body is
                            // swapped, so two identical tags each get their own content ID.
                            int intTagAt = p_htmlBody.IndexOf(imgTag.Value);
                            // The old tag is removed and the new one is inserted at the same
                            // index, which works even though the two tags differ in length.
                            p_htmlBody = p_htmlBody.Remove(intTagAt, imgTag.Value.Length).Insert(intTagAt, imgTagNewValue);
                            break;
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    // The counter advances once for every matched tag, even when no replacement
                    // was made, so later tags keep their positional keys.
                    imageNumber++;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Renders an interpreted RTF document as HTML text. It returns null when either argument
        /// is null, and it logs the error and returns null when settings or conversion throw.
        /// Optional settings are copied only when they hold a value: the character set when it is
        /// non-null, the convert scope when it is not None, and the hyperlink pattern when it is
        /// non-empty. Otherwise the converter keeps its own defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ConvertRtfToHtml(Itenso.Rtf.IRtfDocument RTFDoc, Itenso.Rtf.Converter.Image.IRtfVisualImageAdapter imageAdapter)
        {
            //converting RTF body into HTML format
            string htmlText = string.Empty;
            // A new instance is made on each call, so any change to the settings takes effect on
            // the next conversion.
            ProgramSettings settings = new ProgramSettings();
            Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings rtfHtmlConversionSettings;
            Itenso.Rtf.Converter.Html.RtfHtmlConverter rtfHtmlConverter;
            try
            {
                if (imageAdapter == null || RTFDoc == null)
                    return null;

                rtfHtmlConversionSettings = new Itenso.Rtf.Converter.Html.RtfHtmlConvertSettings(imageAdapter);
                if (settings.CharacterSet != null)
                {
                    rtfHtmlConversionSettings.CharacterSet = settings.CharacterSet;
                }
                rtfHtmlConversionSettings.Title = settings.SourceFileNameWithoutExtension;
                rtfHtmlConversionSettings.ImagesPath = settings.ImagesPath;
                rtfHtmlConversionSettings.IsShowHiddenText = settings.ShowHiddenText;
                rtfHtmlConversionSettings.UseNonBreakingSpaces = settings.UseNonBreakingSpaces;
                if (settings.ConvertScope != Itenso.Rtf.Converter.Html.RtfHtmlConvertScope.None)
                {
                    rtfHtmlConversionSettings.ConvertScope = settings.ConvertScope;
                }

                if (!string.IsNullOrEmpty(settings.StyleSheets))
                {
                    // The list is split on commas only, without trimming. "a.css,b.css" gives two
                    // links, while "a.css, b.css" gives a second link with a leading space.
                    string[] cssFiles = settings.StyleSheets.Split(',');
                    rtfHtmlConversionSettings.StyleSheetLinks.AddRange(cssFiles);
                }
                rtfHtmlConversionSettings.ConvertVisualHyperlinks = settings.ConvertVisualHyperlinks;
                if (!string.IsNullOrEmpty(settings.VisualHyperlinkPattern))
                {
                    rtfHtmlConversionSettings.VisualHyperlinkPattern = settings.VisualHyperlinkPattern;
                }
                rtfHtmlConversionSettings.SpecialCharsRepresentation = settings.SpecialCharsRepresentation;

                rtfHtmlConverter = new Itenso.Rtf.Converter.Html.RtfHtmlConverter(RTFDoc, rtfHtmlConversionSettings);
                htmlText = rtfHtmlConverter.Convert();
            }
            catch (Exception ex)
            {
                // The message and the stack trace are joined into one log line, and the caller
                // sees only the null result.
                m_objLogFile.Error(ex.Message + " THIS IS THE ERROR!!-->" + ex.StackTrace);
                return null;
            }
            return htmlText;
        }
        /// <summary>
        /// Parses raw RTF text into the root group that InterpretRtfAndConvertImages takes. A
        /// structure-builder listener records the tree as the parser reads. When LogParser is set,
        /// a file logger listener also writes the parse events to a file. On any exception the
        /// error is logged and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Itenso.Rtf.IRtfGroup ParseRtf(string rtfText)
        {
            Itenso.Rtf.IRtfGroup rootGroup;
            Itenso.Rtf.Parser.RtfParserListenerFileLogger fileLogger = null;
            ProgramSettings settings = new ProgramSettings();
            try
            {
                if (settings.LogParser)
                {
                    // The log file goes in LogDirectory, and its name is built from the library's
                    // own log file name.
                    string parserFileName = settings.BuildDestinationFileName(
                        settings.LogDirectory, Itenso.Rtf.Support.RtfInterpreterTool.LogFile);
                    fileLogger = new Itenso.Rtf.Parser.RtfParserListenerFileLogger(parserFileName);
                }
                Itenso.Rtf.Parser.RtfParserListenerStructureBuilder structureBuilder;
                Itenso.Rtf.Parser.RtfParser parser;
                structureBuilder = new Itenso.Rtf.Parser.RtfParserListenerStructureBuilder();
                parser = new Itenso.Rtf.Parser.RtfParser(new Itenso.Rtf.IRtfParserListener[] { structureBuilder });
                // Setting this makes text after the closing brace of the root group get skipped
                // instead of failing the parse, which matters for bodies that carry trailing
                // bytes.
                parser.IgnoreContentAfterRootGroup = true;
                if (fileLogger != null)
                {
                    // Listeners are called in the order they were added, so the structure builder
                    // always handles each event before the logger does.
                    parser.AddParserListener(fileLogger);
                }
                parser.Parse(new Itenso.Rtf.Support.RtfSource(rtfText));
                // The tree is read only after Parse returns, when the builder has seen the whole
                // input.
                rootGroup = structureBuilder.StructureRoot;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + " THIS IS THE ERROR!!-->" + ex.StackTrace);
                return null;
            }

            return rootGroup;
        }
        /// <summary>
        /// Interprets a parsed group tree into an RTF document and, when SaveImage is set, converts
        /// its embedded images along the way. The converted image files exist only for a moment:
        /// they are deleted as soon as the document is built. Errors inside the build step are
        /// swallowed without logging, and doc stays null if BuildDoc itself threw. Errors while
        /// setting up the image converter are logged, and then null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Itenso.Rtf.IRtfDocument InterpretRtfAndConvertImages(Itenso.Rtf.IRtfGroup rootGroup, Itenso.Rtf.Converter.Image.IRtfVisualImageAdapter imageAdapter)
        {
            Itenso.Rtf.IRtfDocument doc = null;

            Itenso.Rtf.Interpreter.RtfInterpreterListenerFileLogger interpreterFileLogger = null;
            ProgramSettings settings = new ProgramSettings();

            try
            {
                Itenso.Rtf.Converter.Image.RtfImageConverter imageConverter = null;
                if (settings.SaveImage)
                {
                    Itenso.Rtf.Converter.Image.RtfImageConvertSettings rtfImageConversionSettings;
                    rtfImageConversionSettings = new Itenso.Rtf.Converter.Image.RtfImageConvertSettings(imageAdapter);
                    // Images are written to DestinationDirectory rather than to the ImagesPath
                    // used by the HTML converter.
                    rtfImageConversionSettings.ImagesPath = settings.DestinationDirectory;
                    rtfImageConversionSettings.BackgroundColor = settings.ImageBackgroundColor;
                    if (settings.ExtendedImageScale)
                    {
                        // ScaleExtension 0.5f is applied only when ExtendedImageScale is on;
                        // otherwise the converter's default scale stays.
                        rtfImageConversionSettings.ScaleExtension = 0.5f;
                    }
                    imageConverter = new Itenso.Rtf.Converter.Image.RtfImageConverter(rtfImageConversionSettings);
                }

                try
                {
                    // The listener array passes interpreterFileLogger and imageConverter together,
                    // so the image converter sees the same interpreter events that build the
                    // document.
                    doc = Itenso.Rtf.Support.RtfInterpreterTool.BuildDoc(rootGroup,
                        new Itenso.Rtf.IRtfInterpreterListener[] { interpreterFileLogger, imageConverter });

                    // delete image files
                    foreach (Itenso.Rtf.Converter.Image.IRtfConvertedImageInfo convertedImageInfo in imageConverter.ConvertedImages)
                    {
                        // Each file is deleted only if it has a name and still exists, so entries
                        // without a file and files already removed are skipped.
                        if (!string.IsNullOrEmpty(convertedImageInfo.FileName) && System.IO.File.Exists(convertedImageInfo.FileName))
                        {
                            System.IO.File.Delete(convertedImageInfo.FileName);
                        }
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + " THIS IS THE ERROR!!-->" + ex.StackTrace);
                return null;
            }
            finally
            {
            }
            return doc;
        }

        /// <summary>
        /// Deletes every temporary attachment file, ignoring files that cannot be deleted. The list
        /// is then emptied, so a second call does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void release_attachment_Data()
        {
            try
            {
                if (attachmentFiles != null)
                {
                    foreach (string delFile in attachmentFiles)
                    {
                        try
                        {
                            // Each delete has its own try, so a locked or missing file does not
                            // stop the files after it from being deleted.
                            File.Delete(delFile);
                        }
                        catch (Exception) { }
                    }
                }
                attachmentFiles = new List<string>();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds a readable recurrence description for an AppointmentItem or a TaskItem and stores
        /// it on that item. The kind of pattern is chosen by comparing RecurrencePattern.ToString()
        /// to daily, weekly, monthly or yearly without regard to case. Within each kind, NoEndDate
        /// decides whether " valid until &lt;end&gt;" is added, and an interval above 1 adds an
        /// "every N" phrase. For example, a daily pattern with interval 3 and no end date gives
        /// "Every 3 day(s) starting from &lt;start&gt;; &lt;start time&gt; - &lt;end time&gt;".
        /// Errors are logged with LogPrefix, and then the item is left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRecurrenceString(ref Object p_objAppointmentItem)
        {
            Recurrence objRecurrence = null;
            string recurrenceString = null;
            DateTime objStartDateTime, objEndDateTime;
            Daily objDaily = null;
            Weekly objWeekly = null;
            Monthly objMonthly = null;
            Yearly objYearly = null;
            string timeString = null;

            AppointmentItem objAppointmentItem = null;
            TaskItem objTaskItem = null;

            try
            {
                // The is checks come before each cast, so the casts cannot fail. An object of any
                // other type leaves both locals null, and the method then does nothing.
                if (p_objAppointmentItem is AppointmentItem)
                    objAppointmentItem = (AppointmentItem)p_objAppointmentItem;
                else if (p_objAppointmentItem is TaskItem)
                    objTaskItem = (TaskItem)p_objAppointmentItem;
            }
            catch (Exception) { }
            try
            {
                if (objAppointmentItem != null)
                {
                    // The time range comes from the item's own start and end, shown as short times
                    // in the current culture. The recurrence object does not supply it.
                    timeString = objAppointmentItem.Start.ToShortTimeString() + " - " + objAppointmentItem.End.ToShortTimeString();
                    objRecurrence = objAppointmentItem.RecurrenceObject;
                }
                else if (objTaskItem != null)
                {
                    timeString = objTaskItem.StartDate.ToShortTimeString() + " - " + objTaskItem.EndDate.ToShortTimeString();
                    objRecurrence = objTaskItem.ObjectRecurrence;
                }

                // A null recurrence, such as that of a non-recurring item, gives no description.
                if (objRecurrence != null)
                {
                    objStartDateTime = objRecurrence.RecurrenceStartDate;
                    string recurrenceType = objRecurrence.RecurrencePattern.ToString();
                    if (recurrenceType.ToLower().Equals("daily"))
                    {
                        objDaily = objRecurrence.DailyRecurrence;
                        if (objDaily.NoEndDate)
                        {
                            //Continue recurring foreever
                            if (objDaily.EveryWeekDay)
                            {
                                // For every-weekday patterns, the text gives only the start date
                                // and the time range.
                                recurrenceString = "Start: " + objStartDateTime.ToShortDateString() + "; " + timeString;
                            }
                            else
                            {
                                int interval = objDaily.Interval;
                                // An interval of 1 or less, including 0, gives the plain "Every
                                // day" wording.
                                if (interval > 1)
                                    recurrenceString = "Every " + interval.ToString() + " day(s) starting from " + objStartDateTime.ToShortDateString() + "; " + timeString;
                                else
                                    recurrenceString = "Every day starting from " + objStartDateTime.ToShortDateString() + "; " + timeString;
                            }
                        }
                        else
                        {//recurrence ends
                            objEndDateTime = objRecurrence.RecurrenceEndDate;
                            if (objDaily.EveryWeekDay)
                            {
                                recurrenceString = "Start: " + objStartDateTime.ToShortDateString() + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                            }
                            else
                            {
                                int interval = objDaily.Interval;
                                if (interval > 1)
                                    recurrenceString = "Every " + interval.ToString() + " day(s) effective " + objStartDateTime.ToShortDateString() + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                                else
                                    recurrenceString = "Every day effective " + objStartDateTime.ToShortDateString() + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                            }
                        }
                    }
                    else if (recurrenceType.ToLower().Equals("weekly"))
                    {
                        objWeekly = objRecurrence.WeeklyRecurrence;
                        int interval = objWeekly.Interval;
                        string weekDays = objWeekly.WeekDays;
                        // The week-day text is passed by ref, so FormatMailTypeList can rewrite it
                        // before it is put into the description.
                        FormatMailTypeList(ref weekDays);
                        //Recurring forever
                        if (objWeekly.NoEndDate == true)
                        {
                            if (interval > 1)
                                recurrenceString = "Every " + interval.ToString() + " week(s) on " + weekDays + "; Start: " + objStartDateTime.ToShortDateString() + "; " + timeString;
                            else
                                recurrenceString = "Every " + weekDays + "; Start: " + objStartDateTime.ToShortDateString() + "; " + timeString;
                        }
                        else
                        {//recurrence ends
                            objEndDateTime = objRecurrence.RecurrenceEndDate;
                            if (interval > 1)
                                recurrenceString = "Every " + interval.ToString() + " week(s) on " + weekDays + "; Start: " + objStartDateTime.ToShortDateString() + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                            else
                                recurrenceString = "Every " + weekDays + "; Start: " + objStartDateTime.ToShortDateString() + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                        }
                    }
                    else if (recurrenceType.ToLower().Equals("monthly"))
                    {
                        objMonthly = objRecurrence.MonthlyRecurrence;
                        // The local has the same name as its type. In RecSubType.Specific_Date the
                        // name therefore resolves to the enum member, as C# allows in this case.
                        RecSubType RecSubType = objMonthly.RecSubType;
                        int interval = objMonthly.Interval;
                        if (objMonthly.NoEndDate == true)
                        {
                            //Recurring forever
                            if (RecSubType == RecSubType.Specific_Date)
                            {
                                if (interval > 1)
                                {
                                    recurrenceString = "Day " + objMonthly.DayOfMonth + " of every " + interval.ToString() + " month(s) effective " + objStartDateTime.ToShortDateString() + "; " + timeString;
                                }
                                else
                                    recurrenceString = "Day " + objMonthly.DayOfMonth + " of every month Start: " + objStartDateTime.ToShortDateString() + "; " + timeString;
                            }
                            else if (RecSubType == RecSubType.Specific_Day)
                            {
                                // The unit is filled from the Week value only when it is null, and
                                // it is stored back on the Monthly object, so later calls use the
                                // stored value.
                                if (objMonthly.RepeatforUnit == null)
                                {
                                    objMonthly.RepeatforUnit = GetMailTypeCode(objMonthly.Week);
                                }
                                if (interval > 1)
                                {
                                    string weekDay = "";
                                    // ResolveMailTypes turns the Week_Day value into the week-day
                                    // text used in the sentence.
                                    weekDay = ResolveMailTypes(objMonthly.Week_Day);
                                    recurrenceString = "The " + objMonthly.RepeatforUnit + " " + weekDay + " of every " + interval.ToString() + " month(s) effective " + objStartDateTime.ToShortDateString() + "; " + timeString;
                                }
                                else
                                {
                                    string weekDay = "";
                                    weekDay = ResolveMailTypes(objMonthly.Week_Day);
                                    recurrenceString = "The " + objMonthly.RepeatforUnit + " " + weekDay + " of every month from " + objStartDateTime.ToShortDateString() + "; " + timeString;
                                }
                            }
                        }
                        else
                        {//recurrence ends
                            // A monthly sub-type other than Specific_Date or Specific_Day matches
                            // no branch, which leaves recurrenceString null.
                            objEndDateTime = objRecurrence.RecurrenceEndDate;
                            if (RecSubType == RecSubType.Specific_Date)
                            {
                                if (interval > 1)
                                    recurrenceString = "Day " + objMonthly.DayOfMonth + " of every " + interval.ToString() + " month(s)" + " effective " + objStartDateTime.ToShortDateString() +
                                        " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                                else
                                    recurrenceString = "Day " + objMonthly.DayOfMonth + " of every month" + " effective " + objStartDateTime.ToShortDateString() +
                                        " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                            }
                            else if (RecSubType == RecSubType.Specific_Day)
                            {
                                if (objMonthly.RepeatforUnit == null)
                                {
                                    objMonthly.RepeatforUnit = GetMailTypeCode(objMonthly.Week);
                                }
                                if (interval > 1)
                                {
                                    string weekDay = "";
                                    weekDay = ResolveMailTypes(objMonthly.Week_Day);
                                    recurrenceString = "The " + objMonthly.RepeatforUnit + " " + weekDay + " of every " + interval.ToString() + " month(s) effective " + objStartDateTime.ToShortDateString()
                                        + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                                }
                                else
                                {
                                    string weekDay = "";
                                    weekDay = ResolveMailTypes(objMonthly.Week_Day);
                                    recurrenceString = "The " + objMonthly.RepeatforUnit + " " + weekDay + " of every month " + "effective " + objStartDateTime.ToShortDateString() +
                                        " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                                }
                            }
                        }
                    }
                    else if (recurrenceType.ToLower().Equals("yearly"))
                    {
                        objYearly = objRecurrence.YearlyRecurrence;
                        int interval = objYearly.Interval;
                        RecSubType RecSubType = objYearly.RecSubType;
                        if (objYearly.NoEndDate == true)
                        {
                            // The yearly texts use the ToString names of the month and week-day
                            // enums. RepeatforUnit is used as stored, with no fallback like the
                            // one in the monthly branch.
                            if (RecSubType == RecSubType.Specific_Date)
                            {
                                recurrenceString = "Every " + objYearly.MonthOfYearEnum.ToString() + " " + objYearly.DayOfMonth + "; Start: " + objStartDateTime.ToShortDateString() + "; " + timeString;
                            }
                            else
                            {
                                recurrenceString = "The " + objYearly.RepeatforUnit + " " + objYearly.WeekDaysEnum.ToString() + " of the " + objYearly.MonthOfYearEnum.ToString() + "; Start: " + objStartDateTime.ToShortDateString() + "; " + timeString;
                            }
                        }
                        else
                        {//recurrence ends
                            objEndDateTime = objRecurrence.RecurrenceEndDate;
                            if (RecSubType == RecSubType.Specific_Date)
                            {
                                recurrenceString = "Every " + objYearly.MonthOfYearEnum.ToString() + " " + objYearly.DayOfMonth + "; Start: " + objStartDateTime.ToShortDateString()
                                    + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                            }
                            else
                            {
                                recurrenceString = "The " + objYearly.RepeatforUnit + " " + objYearly.WeekDaysEnum.ToString() + " of the " + objYearly.MonthOfYearEnum.ToString() + "; Start: " + objStartDateTime.ToShortDateString()
                                    + " valid until " + objEndDateTime.ToShortDateString() + "; " + timeString;
                            }
                        }
                    }
                }
                // The value is written even when it is null, so a non-recurring item or an
                // unmatched pattern clears any text stored there before.
                if (objAppointmentItem != null)
                    objAppointmentItem.RecurrenceString = recurrenceString;
                else if (objTaskItem != null)
                    objTaskItem.Recurrence = recurrenceString;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(LogPrefix + " THIS IS THE ERROR!!-->", ex);
            }
            finally
            {
                // Clearing the locals only drops references; nothing written to the item is
                // undone.
                objRecurrence = null;
                recurrenceString = null;
                objDaily = null;
                objWeekly = null;
                objMonthly = null;
                objYearly = null;
                timeString = null;
            }
        }
        /// <summary>
        /// Passes the appointment through an object local to the general overload above. That
        /// overload already logs its own errors, and any exception that still gets through is
        /// swallowed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRecurrenceString(ref AppointmentItem p_objAppointmentItem)
        {
            try
            {
                Object objItem = p_objAppointmentItem;
                SetRecurrenceString(ref objItem);
            }
            catch (Exception)
            {
            }
        }
    }
}
