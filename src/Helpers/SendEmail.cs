using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace QuasaNex.Mobile.Helpers
{
    public class SendEmail
    {
        /// <summary>
        /// Opens the device's mail app with the message composed.
        /// </summary>
        public async Task SendEmailTo(string subject, string body, List<string> recipients)
        {
            await Email.ComposeAsync(new EmailMessage
            {
                Subject = subject,
                Body = body,
                To = recipients
            });
        }
    }
}
