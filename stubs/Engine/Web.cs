// Stand-in for Unity's WWW, WWWForm, PlayerPrefs and JsonUtility (UnityEngine).
// WWW posts the form for real over HTTP and honours the standard http_proxy setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // Done when constructed: a coroutine that yields it goes on next frame.
    public class WWW
    {
        public string text = "";

        public WWW(string url, WWWForm form)
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                text = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e)
            {
                Debug.Log("WWW error: " + e.GetBaseException().Message);
            }
        }
    }

    // Kept in a file: PLAYERPREFS names it, else playerprefs.json in the working folder.
    public static class PlayerPrefs
    {
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json";
        static Dictionary<string, string> values;

        public static string file { get => path; set { path = value; values = null; } }

        static Dictionary<string, string> prefs => values ??= File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static string GetString(string key) => prefs.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(prefs));
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}
