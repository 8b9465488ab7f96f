using System;
using System.Net.Mail;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Net.Mime;

namespace ElteNix.Helpers
{
    public class Email
    {
        /// <summary>
        /// Sends an HTML email from the configured address through the SMTP server on localhost,
        /// port 25, without default credentials. Nothing is sent when ElteNix.Disable.Email is
        /// true. bool.Parse throws if that setting is missing or not true/false.
        /// </summary>
        public void sendEmail(string to, string subject, string message, string headers = "")
        {
            // Get the stop sending emails key from the web config
            bool isEmailDisabled = bool.Parse(WebConfigurationManager.AppSettings["ElteNix.Disable.Email"]);

            // If email is active. i.e. setting in config file is false
            if (!isEmailDisabled)
            {
                try
                {


                    // Perpare email. 
                    MailMessage mailer = new MailMessage(WebConfigurationManager.AppSettings["ElteNix.Test.Email.Address"],
                        to);

                    mailer.Subject = subject;
                    mailer.Body = message;
                    mailer.IsBodyHtml = true;



                    // Set outgoing SMTP server
                    SmtpClient SmtpServer = new SmtpClient("localhost");

                    // Set the port number
                    SmtpServer.Port = 25;

                    SmtpServer.UseDefaultCredentials = false;

                    // Send email, then release the message and the client
                    using (mailer)
                    using (SmtpServer)
                    {
                        SmtpServer.Send(mailer);
                    }
                }
                // If there was some kind of error, build a description of it and hand it to the caller
                catch (Exception e)
                {
                    string body = "Error attempting to send email to " + to + ". " +
                        "\nThe email message trying to be sent is: " + message +
                        "\n\nError Message: " +
                        "\n" + e.ToString();
                    // Every failure is rethrown as SmtpException with the recipient, body and
                    // original error in the message. The original stays as InnerException.
                    throw new SmtpException(body, e);
                }
            }
            else
            {
                return;
            }
        }
    }
}
