// Stand-in for Xamarin.Essentials' FilePicker (with PickOptions, FilePickerFileType, DevicePlatform,
// FileBase and FileResult) on the stand-in phone: only the members the app calls, with the
// package's signatures. A pick asks for a path unless a phone or test has set Picker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        /// <summary>Answers every pick when set (the phone and the tests set it); null means cancelled.</summary>
        public static Func<PickOptions, Task<FileResult>> Picker { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null) =>
            (Picker ?? AskOnConsole)(options ?? new PickOptions());

        static Task<FileResult> AskOnConsole(PickOptions options) => Task.Run(() =>
        {
            while (true)
            {
                Console.WriteLine("File to pick (path, empty to cancel):");
                string path = Console.ReadLine()?.Trim();
                if (string.IsNullOrEmpty(path))
                    return null;
                if (File.Exists(path))
                    return new FileResult(path);
                Console.WriteLine("No such file: " + path);
            }
        });
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }

        public FilePickerFileType FileTypes { get; set; }
    }

    public class FilePickerFileType
    {
        // The stand-in's pick takes any file, so the types are not kept.
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
        {
        }
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        DevicePlatform(string devicePlatform) => this.devicePlatform = devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => devicePlatform == other.devicePlatform;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => devicePlatform?.GetHashCode() ?? 0;

        public override string ToString() => devicePlatform ?? string.Empty;
    }

    public abstract class FileBase
    {
        internal FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }
}
