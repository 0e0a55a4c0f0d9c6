// Stand-in for Outlook's interop assembly (Outlook is a host program these machines lack): a mail item
// with the members the program sets. Display writes the draft to a file in outbox/ under the working
// directory instead of opening it in Outlook; nothing is ever sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    public enum OlBodyFormat
    {
        olFormatHTML = 2
    }

    public interface Application
    {
        object CreateItem(OlItemType ItemType);
    }

    public class ApplicationClass : Application
    {
        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem();
        }
    }

    public class Attachments
    {
        internal readonly List<string> Paths = new List<string>();

        public object Add(object Source, object Type, object Position, object DisplayName)
        {
            this.Paths.Add(Convert.ToString(Source));
            return Source;
        }
    }

    public class MailItem
    {
        public string To;

        public string CC;

        public string Subject;

        public string HTMLBody;

        public OlBodyFormat BodyFormat;

        public readonly Attachments Attachments = new Attachments();

        public void Display(object Modal)
        {
            Directory.CreateDirectory("outbox");
            StringBuilder draft = new StringBuilder();
            draft.AppendLine("To: " + this.To);
            draft.AppendLine("CC: " + this.CC);
            draft.AppendLine("Subject: " + this.Subject);
            foreach (string path in this.Attachments.Paths)
            {
                draft.AppendLine("Attachment: " + path);
            }
            draft.AppendLine();
            draft.Append(this.HTMLBody);
            File.WriteAllText(Path.Combine("outbox", string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".txt"), draft.ToString(), Encoding.UTF8);
        }
    }
}
