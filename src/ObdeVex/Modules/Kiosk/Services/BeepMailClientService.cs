/*
 * Hands out a BeepMailClient that follows the mailbox settings. The client is created on first
 * read and replaced whenever the configured API URL differs from its service URL. Every client
 * made here shares the one static HttpClient.
 */
using System;
using System.Net.Http;
using Bralera.Azure.BeepMailApi.Client;
using ObdeVex.Mailbox;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class BeepMailClientService
    {
        private static HttpClient httpClient = new HttpClient();
        private BeepMailClient beepMailClient;
        private readonly IMailboxSettingsService mailboxSettingsService;

        public static readonly string DefaultBeepMailApiUrl = "https://mail-api.example/api/SimpleResults";

        public BeepMailClientService( IMailboxSettingsService mailboxSettingsService)
        {
            this.mailboxSettingsService = mailboxSettingsService;
            
        }
        
        public BeepMailClient BeepMailClient
        {
            get
            {
                // AbsoluteUri is normalised, so a setting written differently, such as a bare host
                // without its trailing slash, never matches and rebuilds the client on every read.
                if (beepMailClient == null || beepMailClient.ServiceUrl.AbsoluteUri != mailboxSettingsService.BeepMailApiUrl)
                {
                    beepMailClient = new BeepMailClient(httpClient,
                        new Uri(mailboxSettingsService.BeepMailApiUrl),  
                        "<BEEP_MAIL_API_KEY>");


                }
                return beepMailClient;

            }
        }
    }
}
