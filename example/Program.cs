/*
 * Command-line sample that needs exactly one argument naming an existing file. It has
 * MailManipulator map that file into its m_objMail field, then prints the subject, the sender, the
 * attachment names and the mail's MD5 value. It returns exit code 1 on bad usage and 0 otherwise.
 */
using System;
using System.IO;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;

namespace Example
{
    /// <summary>
    /// Reads the .eml file named on the command line into a mail item and prints what it holds.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: mono Example.exe <file.eml>");
                return 1;
            }
            MailManipulator objManipulator = new MailManipulator();
            string strFolder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            objManipulator.MailHeaderPropertiesMapping(args[0], strFolder, Path.GetTempPath(), null);
            // The mail is taken from the manipulator's field, so this must follow the mapping
            // call.
            Mail objMail = objManipulator.m_objMail;
            Console.WriteLine("Subject: " + objMail.Subject);
            Console.WriteLine("From: " + objMail.SenderName + " <" + objMail.SenderEmailAddress + ">");
            // Attachments may be null, so the loop is guarded.
            if (objMail.Attachments != null)
                foreach (Attachment objAttachment in objMail.Attachments)
                    Console.WriteLine("Attachment: " + objAttachment.FileName);
            Console.WriteLine("MD5: " + objManipulator.GetMD5Value(objMail));
            return 0;
        }
    }
}
