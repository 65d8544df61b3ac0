// Stand-in for Xam.Plugins.Messaging: the stand-in device has no e-mail app, so no e-mail can be sent.
using System;
using System.Collections.Generic;
using Plugin.Messaging;

namespace Plugin.Messaging
{
    public interface IEmailMessage
    {
        string Subject { get; }
        IReadOnlyList<string> Attachments { get; }
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(IEmailMessage email);
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new MessagingImplementation();

        private sealed class MessagingImplementation : IMessaging, IEmailTask
        {
            public IEmailTask EmailMessenger { get { return this; } }

            /// <summary>
            /// This stub always returns false. The plug-in checks whether the device has an app
            /// that can send e-mail.
            /// </summary>
            public bool CanSendEmail { get { return false; } }

            public void SendEmail(IEmailMessage email)
            {
                // This stub always throws. The plug-in hands the message to the device's e-mail
                // app.
                throw new InvalidOperationException("No e-mail app is installed");
            }
        }
    }

    public class EmailMessageBuilder
    {
        private readonly EmailMessage message = new EmailMessage();

        public EmailMessageBuilder Subject(string subject)
        {
            message.Subject = subject;
            return this;
        }

        public EmailMessageBuilder WithAttachment(Java.IO.File file)
        {
            message.AttachmentList.Add(file.AbsolutePath);
            return this;
        }

        public IEmailMessage Build() { return message; }

        private sealed class EmailMessage : IEmailMessage
        {
            public string Subject { get; set; }
            public List<string> AttachmentList { get; } = new List<string>();
            public IReadOnlyList<string> Attachments { get { return AttachmentList; } }
        }
    }
}
