/*
 * Talks to the leaderboard web service through one shared HttpClient. Each call serializes an
 * anonymous object to JSON, escapes it into a single param query value on a GET, and reads the
 * reply body as text. Post and RequestName map known reply prefixes to enum results and throw an
 * Exception carrying the raw reply otherwise, while GetLeaderboard deserializes a JSON list and
 * throws with the raw body when parsing fails. A non-success HTTP status throws from
 * GetResponseString before any of these checks.
 */
using SolneDex.Models.Service;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SolneDex
{

    static class LeaderboardService
    {
        public enum PostResults
        {
            Ok,
            NoSuchUser
        }

        public enum RequestNameResults
        {
            Ok,
            Unavailable
        }

        private const string host = "https://leaderboard.example/";
        private const string serviceUrl = "https://leaderboard.example/solnedex/leader2.php";

        static HttpClient client;

        static LeaderboardService()
        {
            // A reply larger than 256000 bytes makes the buffered read fail instead of returning a
            // truncated body.
            client = new HttpClient { MaxResponseContentBufferSize = 256000 };
        }

        public static async Task<IList<LeaderboadItem>> GetLeaderboard(string programShortId, bool shouldSortByMedals, string filter)
        {
            // rank_scheme is "medals" when shouldSortByMedals is true and "quest" otherwise.
            var jsonResult = await GetResponseString(new { action = "get_leaderboard", program = programShortId, rank_scheme = shouldSortByMedals ? "medals" : "quest", filter = filter });
            try
            {
                return JsonConvert.DeserializeObject<List<LeaderboadItem>>(jsonResult);
            }
            catch
            {
                // The exception message is the unparsed reply, so server error text reaches the
                // caller.
                throw new Exception(jsonResult);
            }
        }

        public static async Task<PostResults> PostMedals(string guid, string programShortId, int questScore, int diamond, int gold, int silver, int bronze)
        {
            // Member names become JSON keys, giving for example
            // {"action":"post_medals","guid":…,"program":…,"score":…,"diamond":…}.
            return await Post(new { action = "post_medals", guid, program = programShortId, score = questScore, diamond, gold, silver, bronze });
        }

        public static async Task<PostResults> PostInfo(string guid, string sex, string zip, string yob, string group1)
        {
            return await Post(new { action = "post_info", guid, sex, zip, yob, group1 });
        }

        private static async Task<PostResults> Post(object parameter)
        {
            var result = await GetResponseString(parameter);
            // Only the prefix is tested, so any reply beginning with "ok" counts as success.
            if (result.StartsWith("ok"))
            {
                return PostResults.Ok;
            }
            else if (result.StartsWith("no such user"))
            {
                return PostResults.NoSuchUser;
            }
            else
            {
                throw new Exception(result);
            }
        }

        public static async Task<RequestNameResults> RequestName(string name, string guid)
        {
            var result = await GetResponseString(new { action = "request_name", name, guid });
            if (result.StartsWith("ok"))
            {
                return RequestNameResults.Ok;
            }
            else if (result.StartsWith("unavailable"))
            {
                return RequestNameResults.Unavailable;
            }
            else
            {
                throw new Exception(result);
            }
        }

        public static async Task Withdraw(string guid)
        {
            // The PostResults value is discarded, so NoSuchUser ends the same as Ok; other replies
            // still throw.
            await Post(new { action = "withdraw", guid });
        }

        private static async Task<string> GetResponseString(object parameter)
        {
            string paramAsString = JsonConvert.SerializeObject(parameter);
            // Escaping here keeps the JSON valid in the URI, including '&', '#' and '+' in values.
            paramAsString = Uri.EscapeDataString(paramAsString);
            // The escaped JSON is the only query parameter, for example
            // param=%7B%22action%22%3A%22withdraw%22…%7D.
            var uri = new Uri(serviceUrl + "?param=" + paramAsString);
            using (var response = await client.GetAsync(uri))
            {
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }
                else
                {
                    // The message is the response's string form, which carries the status code and
                    // headers.
                    throw new Exception($"{response}");
                }
            }
        }
    }
}
