/*
 * A small HTTP client for the running site, used by every test. One Site is one visitor with its
 * own cookies. Its helpers sign up, log in and save categories and events through the real forms,
 * then read ids back with the sqlite3 command. The site's address and database file come from
 * ELTENIX_URL and ELTENIX_DB. Tests run one at a time because the helpers read the newest row by
 * max().
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElteNix.Tests
{
    /// <summary>One visitor of the running program: a cookie jar, and redirects left to the test.</summary>
    public class Site
    {
        /// <summary>
        /// Shared by all Sites and raised atomically, so two addresses made in the same tick still
        /// differ.
        /// </summary>
        private static int counter;
        private readonly HttpClient client;

        public Site()
        {
            // With AllowAutoRedirect off, each 302 reaches Location; the container carries the
            // session cookie from Login to later calls.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            client = new HttpClient(handler) { BaseAddress = new Uri(Environment.GetEnvironmentVariable("ELTENIX_URL") ?? "http://127.0.0.1:8080") };
        }

        public HttpResponseMessage Get(string path)
        {
            // .Result blocks until the answer arrives, keeping every test synchronous.
            return client.GetAsync(path).Result;
        }

        public HttpResponseMessage Post(string path, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // fields are name, value pairs in order; an odd count throws IndexOutOfRangeException
            // at the last name.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            return client.PostAsync(path, new FormUrlEncodedContent(form)).Result;
        }

        /// <summary>The body of a page that must answer 200.</summary>
        public string Page(string path)
        {
            return Body(Get(path));
        }

        public static string Body(HttpResponseMessage response)
        {
            string body = response.Content.ReadAsStringAsync().Result;
            // The body is read before the check so that a failure message shows status, URL and
            // page.
            Assert.True(response.StatusCode == HttpStatusCode.OK, (int)response.StatusCode + " " + response.RequestMessage.RequestUri + "\n" + body);
            return body;
        }

        public static string Location(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // Decoded so callers compare plain text: %20 and + become spaces, as in msg=Please
            // login to continue.
            return WebUtility.UrlDecode(response.Headers.Location.OriginalString);
        }

        /// <summary>The anti-forgery token of the form on a page.</summary>
        public string Token(string path)
        {
            return Regex.Match(Page(path), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

        public HttpResponseMessage Login(string username, string password)
        {
            // A token is read from the login page first and sent with the credentials and an empty
            // ReturnUrl.
            return Post("/Security/ProcessingLogin", "__RequestVerificationToken", Token("/Security/Login"), "username", username, "password", password, "ReturnUrl", "");
        }

        /// <summary>Signs up through Security/Create and returns what that page shows.</summary>
        public string SignUp(string email, string password, string first = "Ann", string last = "Lee", string phone = "(555) 123-4567", string confirm = null)
        {
            // confirm defaults to the password, so a mismatch happens only when a test passes one.
            return Body(Post("/Security/Create", "email", email, "password", password, "confirm", confirm ?? password,
                "firstName", first, "lastName", last, "phoneNumber", phone));
        }

        /// <summary>A new account, logged in on this visitor; returns its e-mail.</summary>
        public string NewUser(string first = "Ann", string last = "Lee")
        {
            string email = Email();
            // Fails the test unless sign-up succeeds and login redirects to /Events/Portal, so
            // callers can rely on being logged in.
            Assert.Contains("Account Created. Please sign in", SignUp(email, "pw1", first, last));
            Assert.Equal("/Events/Portal", Location(Login(email, "pw1")));
            return email;
        }

        /// <summary>Saves a category through Events/SaveCategory and returns its id.</summary>
        public int Category(string name, string status = "Active", string vclList = "")
        {
            Body(Post("/Events/SaveCategory", "name", name, "description", name + " desc", "status", status, "vclList", vclList));
            // Names repeat only by chance, but max() picks the newest row of that name anyway.
            return int.Parse(Sql("select max(EVENT_CAT_ID) from EVENT_CAT where EVENT_CAT_NAME = '" + name + "';"));
        }

        /// <summary>Saves an event through Events/SaveEvent (a new one when id is 0) and returns its id.</summary>
        public int Event(string name, int category, string start = "2030-03-01T10:00", string end = "2030-03-01T12:00", int id = 0)
        {
            // A successful save redirects to /Events. Fields other than id, name, category and
            // dates are fixed, e.g. 2 to 9 participants.
            Assert.Equal("/Events", Location(Post("/Events/SaveEvent", "eventId", id.ToString(), "eventName", name, "eventCategory", category.ToString(),
                "eventDescription", name + " desc", "eventStartDate", start, "eventEndDate", end, "eventMinParticipants", "2",
                "eventMaxParticipants", "9", "eventIsNeed", "1", "eventVLC", "0")));
            return int.Parse(Sql("select max(EVENT_ID) from EVENT where NAME = '" + name + "';"));
        }

        /// <summary>A new address, short enough for every check of the program (25 characters).</summary>
        public static string Email()
        {
            return "u" + Interlocked.Increment(ref counter) + "x" + Environment.TickCount % 100000 + "@t.io";
        }

        /// <summary>A made-up word that no other test uses.</summary>
        public static string Word()
        {
            string letters = "";
            foreach (char c in Guid.NewGuid().ToString("N").Substring(0, 8))
            {
                // Each hex digit maps to one of the letters a to p: '0' (48) gives 'a' and 'a'
                // (97) gives 'b', so the word is Q plus eight lowercase letters.
                letters += (char)('a' + c % 16);
            }
            return "Q" + letters;
        }

        /// <summary>Runs SQL on the program's database with the sqlite3 command.</summary>
        public static string Sql(string sql)
        {
            // The path is quoted so spaces in ELTENIX_DB survive.
            var psi = new ProcessStartInfo("sqlite3", "\"" + Environment.GetEnvironmentVariable("ELTENIX_DB") + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.WriteLine(sql);
                // Closing stdin lets sqlite3 run the input and exit. Output is read to the end
                // before WaitForExit, so a full pipe cannot stall the process.
                p.StandardInput.Close();
                // Trim drops the trailing newline; multi-row or multi-statement output keeps \n
                // between values, which the tests compare against.
                string output = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return output;
            }
        }
    }
}
