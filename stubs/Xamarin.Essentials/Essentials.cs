// Stand-in for Xamarin.Essentials: the phone's device APIs, done on this machine.
// SecureStorage keeps its values in a JSON file under the user's local application data, so they
// survive restarts; permissions are granted; there is no location fix; what the phone would open
// (browser, launcher, dialer, settings) is printed instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials, which encrypts values with the platform's keystore or keychain,
    /// this stub writes them as plain JSON text to a file.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;

        /// <summary>The file that holds the values.</summary>
        public static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "securestorage.json");

        static Dictionary<string, string> Load()
        {
            if (values == null || loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                values = File.Exists(loadedFrom)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
            }
            return values;
        }
        static string loadedFrom;

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(values));
        }

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
                return Task.FromResult(Load().TryGetValue(key, out var v) ? v : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                Load()[key] = value;
                Save();
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                bool removed = Load().Remove(key);
                Save();
                return removed;
            }
        }
    }

    public static class FileSystem
    {
        /// <summary>
        /// Xamarin.Essentials gives the app's own private data folder; this stub uses a fixed
        /// folder under the user's local application data.
        /// </summary>
        public static string AppDataDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ObneVan");
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class LocationWhenInUse : BasePermission { }

        /// <summary>
        /// Both always give Granted without asking, whereas Xamarin.Essentials reports the real
        /// status and RequestAsync prompts the user.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    public static class AppInfo
    {
        public static void ShowSettingsUI() => Console.WriteLine("[settings] the app's settings screen opens");
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task<bool> OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        /// <summary>
        /// The launch mode is ignored.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[browser] " + uri);
            return Task.FromResult(true);
        }
    }

    public static class Clipboard
    {
        public static string Text { get; private set; }
        public static Task SetTextAsync(string text)
        {
            Text = text;
            Console.WriteLine("[clipboard] " + text);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.WriteLine("[dialer] " + number);
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);
    }

    public static class FilePicker
    {
        /// <summary>The file the user picks is the one OBNEVAN_PHOTO names; none set means the user cancelled.</summary>
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            // The options, and so any picker title, are ignored and no picker is shown; only this
            // variable decides the result.
            string path = Environment.GetEnvironmentVariable("OBNEVAN_PHOTO");
            return Task.FromResult(string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new FileResult(path));
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Placemark
    {
        public string FeatureName { get; set; }
        public string SubLocality { get; set; }
        public string SubAdminArea { get; set; }
        public string Locality { get; set; }
        public string CountryName { get; set; }
    }

    /// <summary>This machine has no position: no fix, and no place is found for an address.</summary>
    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult<Location>(null);
    }

    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location) => Task.FromResult(Enumerable.Empty<Placemark>());
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address) => Task.FromResult(Enumerable.Empty<Location>());
    }

    public record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public override string ToString() => Name;
    }

    public record struct DeviceIdiom(string Name)
    {
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");
        public override string ToString() => Name;
    }

    /// <summary>The stand-in phone is an Android phone, as the head it replaces.</summary>
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
        public System.Drawing.Rectangle PresentationSourceBounds { get; set; }
    }

    public static class Launcher
    {
        /// <summary>
        /// PresentationSourceBounds is ignored.
        /// </summary>
        public static Task OpenAsync(OpenFileRequest request)
        {
            Console.WriteLine("[launcher] " + request.File?.FullPath);
            return Task.CompletedTask;
        }
    }
}
