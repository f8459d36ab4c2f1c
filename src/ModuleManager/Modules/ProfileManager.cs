using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using ShadowStream.Modules;

namespace ModuleManager.Modules
{
    /// <summary>
    /// Keeps the profiles in one JSON file in the current folder, each with its name and its
    /// picture as a base64 PNG, as the library lists keep their thumbnails. The file is not in
    /// "Temp Data", where every JSON file is taken for a playlist.
    /// </summary>
    public static class ProfileManager
    {
        private const string profilesFile = "Profiles.json";

        public class UserProfile
        {
            public string Name { get; }
            public BitmapImage ProfilePicture { get; }

            public UserProfile(string name, BitmapImage picture)
            {
                Name = name;
                ProfilePicture = picture;
            }
        }

        private class ProfileJson
        {
            public string name;
            public string imageData;
        }

        /// <summary>
        /// Every saved profile, or an empty list when none was saved yet.
        /// </summary>
        public static List<UserProfile> LoadProfiles()
        {
            var jsonToString = new JsonToString();
            return LoadSaved().Select(saved => new UserProfile(saved.name,
                BitmapConversions.BitmapToBitmapImage(jsonToString.Base64StringToBitmap(saved.imageData)))).ToList();
        }

        public static void SaveUserProfile(UserProfile profile)
        {
            var profiles = LoadSaved();
            profiles.Add(new ProfileJson
            {
                name = profile.Name,
                imageData = new JsonToString().BitmapToBase64String(BitmapConversions.BitmapImageToBitmap(profile.ProfilePicture))
            });
            File.WriteAllText(profilesFile, JsonConvert.SerializeObject(profiles, Formatting.Indented));
        }

        private static List<ProfileJson> LoadSaved()
        {
            if (!File.Exists(profilesFile))
                return new List<ProfileJson>();
            return JsonConvert.DeserializeObject<List<ProfileJson>>(File.ReadAllText(profilesFile)) ?? new List<ProfileJson>();
        }
    }
}
