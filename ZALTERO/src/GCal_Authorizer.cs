/*
 * Obtains Google Calendar access through the OAuth device flow and builds a Calendar service from
 * the saved tokens. GetAuthCode starts a chain of async methods that are not awaited. getCodeAsync
 * asks for a device code, handleServerResponseAsync stores the verification URL and user code in
 * instance fields, and inquireAuthServerAsync polls the token endpoint until a reply holds both
 * tokens, then writes that JSON to a per-user token file. GetAuthCode waits on those fields, and
 * StopInquiringAuthServer ends polling through a shared flag. IsLogged, Logout and GetService all
 * read that token file, and GetService caches one static CalendarService that Logout clears.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Util.Store;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace ZALTERO
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("3CE1B48E-D422-4C5F-AC49-E1E1BC50F948")]
    public class GCal_Authorizer
    {
        /// <summary>
        /// Joined with spaces into the device-code request and also handed to the authorization
        /// flow in getService.
        /// </summary>
        static string[] scopes = { CalendarService.Scope.Calendar };
        static string ApplicationName = "Mountbatten Brailler Tutor advanced functions";

        /// <summary>
        /// The client id is sent in both device-flow requests, and the secret in the token poll and
        /// to the flow in getService.
        /// </summary>
        private static ClientSecrets clientSecrets = new ClientSecrets
        {
            ClientId = "YOUR_CLIENT_ID.apps.googleusercontent.com",
            ClientSecret = "YOUR_CLIENT_SECRET"
        };

        /// <summary>
        /// Static, so every instance shares one service; GetService fills it and Logout clears it.
        /// </summary>
        static CalendarService service = null;

        private string verification_url = "";
        private string user_code = "";
        /// <summary>
        /// Keeps the polling loop running; it is cleared either when the tokens arrive or by
        /// StopInquiringAuthServer.
        /// </summary>
        private bool acesstokenNotExist = true;
        private HttpResponseMessage httpResponse;
        /// <summary>
        /// Volatile because async continuations write it while GetAuthCode reads it in its wait
        /// loop.
        /// </summary>
        private volatile bool codeRequestFailed = false;

        /// <summary>
        /// Returns the verification URL at index 0 and the user code at index 1; either may be null
        /// or empty when the request failed.
        /// </summary>
        public string[] GetAuthCode()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetAuthCode()", this);
            string[] result = new string[2];
            // Reset so that a failure left over from an earlier call does not end this wait at
            // once.
            codeRequestFailed = false;
            // Not awaited: it returns at its first incomplete await and carries on in the
            // background.
            getCodeAsync();
            // Blocks the calling thread until the background chain has filled both fields, or
            // until it reports that the device-code request failed or returned neither field.
            while ((string.IsNullOrEmpty(verification_url) || string.IsNullOrEmpty(user_code)) && !codeRequestFailed)
            {
                Thread.Sleep(1000);
            }
            result[0] = verification_url;
            result[1] = user_code;

            return result;
        }

        /// <summary>
        /// Async void, so callers cannot await it or see its exceptions. GetAuthCode only learns of
        /// progress by watching the fields and codeRequestFailed.
        /// </summary>
        private async void getCodeAsync()
        {
            Logger2Pipe.GetInstance().Write_TRACE("getCodeAsync()", this);

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    using (var request = new HttpRequestMessage(new HttpMethod("POST"), "https://accounts.google.com/o/oauth2/device/code"))
                    {
                        // A form body holding the client id and the scopes; with the single
                        // calendar scope, the scope value is just that one URL.
                        request.Content = new StringContent("client_id=" + clientSecrets.ClientId + "&scope=" + string.Join(" ", scopes), Encoding.UTF8, "application/x-www-form-urlencoded");
                        // Kept in a field because handleServerResponseAsync reads the body from
                        // it, not from a parameter.
                        this.httpResponse = await httpClient.SendAsync(request);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger2Pipe.GetInstance().Write_ERROR("Device code request failed: " + ex.Message, this);
                codeRequestFailed = true;
                return;
            }
            // Reached only when the request did not throw; this call is not awaited either.
            handleServerResponseAsync();
        }

        private async void handleServerResponseAsync()
        {
            Logger2Pipe.GetInstance().Write_TRACE("handleServerResponseAsync()", this);

            try
            {
                var content = this.httpResponse.Content;
                string data = "";
                using (var stream = await content.ReadAsStreamAsync())
                using (var reader = new StreamReader(stream))
                    data = await reader.ReadToEndAsync();

                // Missing string properties come back null; a missing or non-numeric interval
                // throws on conversion to int, and the catch below then counts that as a failed
                // request.
                dynamic json = JObject.Parse(data);
                verification_url = json.verification_url;
                user_code = json.user_code;
                string device_code = json.device_code;
                int interval = json.interval;
                if (string.IsNullOrEmpty(verification_url) || string.IsNullOrEmpty(user_code))
                {
                    codeRequestFailed = true;
                }
                // Polling carries on independently after GetAuthCode has returned its codes to the
                // caller.
                inquireAuthServerAsync(device_code, interval);
            }
            catch (Exception ex)
            {
                Logger2Pipe.GetInstance().Write_ERROR("Device code response could not be read: " + ex.Message, this);
                codeRequestFailed = true;
            }
        }

        private async void inquireAuthServerAsync(string device_code, int intervalInSec)
        {
            Logger2Pipe.GetInstance().Write_TRACE("inquireAuthServerAsync()", this);
            try
            {
                // Converts seconds to milliseconds for Thread.Sleep, so an interval of 5 becomes
                // 5000.
                intervalInSec = intervalInSec * 1000;

                string saveData = "";
                // Reset so that an earlier StopInquiringAuthServer call does not stop this new
                // poll before it starts.
                acesstokenNotExist = true;
                while (acesstokenNotExist)
                {
                    HttpResponseMessage response;
                    using (HttpClient httpClient = new HttpClient())
                    {
                        using (var request = new HttpRequestMessage(new HttpMethod("POST"), "https://oauth2.googleapis.com/token"))
                        {
                            // Exchanges the device code under the device grant type; until the
                            // user approves, the reply holds no tokens and the loop goes round
                            // again.
                            request.Content = new StringContent("client_id=" + clientSecrets.ClientId + "&client_secret=" + clientSecrets.ClientSecret + "&code=" + device_code + "&grant_type=http://oauth.net/grant_type/device/1.0", Encoding.UTF8, "application/x-www-form-urlencoded");
                            response = await httpClient.SendAsync(request);
                        }
                    }

                    var stream = await response.Content.ReadAsStreamAsync();
                    using (var reader = new StreamReader(stream))
                    {
                        saveData = await reader.ReadToEndAsync();

                        dynamic json = JObject.Parse(saveData);
                        string accessToken = json.access_token;
                        string refreshToken = json.refresh_token;

                        if (!string.IsNullOrEmpty(accessToken) && !string.IsNullOrEmpty(refreshToken))
                        {
                            acesstokenNotExist = false;
                        }
                    }
                    // Blocks the thread that runs this continuation; it also runs once after the
                    // tokens arrive, delaying the save by one interval.
                    Thread.Sleep(intervalInSec);
                }

                // Reached after success or after StopInquiringAuthServer, so the file holds the
                // last polled reply, which has tokens only in the first case; IsLogged treats the
                // other as logged out.
                File.WriteAllText(getTokenPath(), saveData);
            }
            catch (Exception ex)
            {
                Logger2Pipe.GetInstance().Write_ERROR("Token polling failed: " + ex.Message, this);
            }
        }

        public void StopInquiringAuthServer()
        {
            Logger2Pipe.GetInstance().Write_TRACE("StopInquiringAuthServer()", this);
            // Takes effect only after the current request and its sleep finish, because the loop
            // checks the flag once per pass.
            acesstokenNotExist = false;
        }

        /// <summary>
        /// Names the file after the current Windows user, so each account on the machine has its
        /// own token file.
        /// </summary>
        private string getTokenPath()
        {
            PathManager mPathManager = new PathManager();
            return Path.Combine(mPathManager.GetGCalendarTokenDicPath(),
                "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + Environment.UserName);
        }

        public bool IsLogged()
        {
            Logger2Pipe.GetInstance().Write_TRACE("IsLogged()", this);

            var tokenPath = getTokenPath();
            if(!File.Exists(tokenPath))
            {
                Logger2Pipe.GetInstance().Write_ERROR("Token not exist.", this);
                return false;
            }
            // Malformed JSON in the file throws here, because this method catches nothing.
            dynamic json = JObject.Parse(File.ReadAllText(tokenPath));
            string accessToken = json.access_token;
            string refreshToken = json.refresh_token;

            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(refreshToken))
            {
                Logger2Pipe.GetInstance().Write_ERROR("accesToken or refreshToken is null or empty.", this);
                return false;
            }
            return true;
        }

        public void Logout()
        {
            Logger2Pipe.GetInstance().Write_TRACE("Logout()", this);

            var tokenPath = getTokenPath();
            if(File.Exists(tokenPath))
            {
                Statics mStatics = new Statics();
                mStatics.DeleteFileUntilDone(tokenPath, 7); 
            }

            // Deletes only the files directly inside the events folder; subfolders are left in
            // place.
            DirectoryInfo di = new DirectoryInfo(new PathManager().GetGGCalendarEventsDicPath());
            foreach (FileInfo file in di.GetFiles()) file.Delete();

            // The next GetService call then rebuilds the service from whatever token file exists.
            service = null;
        }

        /// <summary>
        /// If getService returns null, nothing is cached, and the next call tries again.
        /// </summary>
        internal CalendarService GetService()
        {
            if(service == null)
            {
                service = getService();
            }
            return service;
        }

        private CalendarService getService()
        {
            Logger2Pipe.GetInstance().Write_TRACE("getService()", this);
            UserCredential credential;
            // Opening this file throws if it is absent, so GetService fails before the token file
            // is even read.
            string cred = Path.Combine(new PathManager().GetGCalendarDicPath(), "credentials.json");
            Logger2Pipe.GetInstance().Write_DEBUG("credentials path = " + cred, this);
            using (var stream =
               new FileStream(cred, FileMode.Open, FileAccess.Read))
            {
                // With fullPath set to true, FileDataStore uses this folder path exactly as given.
                string credPath = new PathManager().GetGCalendarTokenDicPath();
        
                var initializer = new GoogleAuthorizationCodeFlow.Initializer  
                {
                    ClientSecrets = clientSecrets,
                    Scopes = scopes,
                    DataStore = new FileDataStore(credPath, true)
                };
        
                var flow = new GoogleAuthorizationCodeFlow(initializer);
        
                // Reads the file that the poll wrote; if it is missing, ReadAllText throws to the
                // caller.
                dynamic json = JObject.Parse(File.ReadAllText(getTokenPath()));
                string accessToken = json.access_token;
                string refreshToken = json.refresh_token;

                if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(refreshToken))
                {
                    Logger2Pipe.GetInstance().Write_ERROR("Need login.", this);
                    return null;
                }
        
                // Only the two tokens are set; the credential needs the flow and the refresh token
                // to get new access tokens.
                TokenResponse token = new TokenResponse
                {
                    AccessToken = accessToken,
                    RefreshToken = refreshToken
                };
                credential = new UserCredential(flow, Environment.UserName, token);
            }
            // The credential is the HTTP initializer, so every request this service sends carries
            // its access token.
            return new CalendarService(new Google.Apis.Services.BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = ApplicationName,
            });
        }
    }
}
