/*
 * Holds a picked file's name and its whole content as bytes. Pick opens the platform file picker,
 * limited per platform to PDF and image types, and copies the chosen stream into memory before the
 * stream is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ObteRio
{
    public class RalsavoFile
    {
        public Byte[] DataArray { get; set; }

        public String FileName { get; set; }

        public RalsavoFile() { }

        /// <summary>
        /// Lets the user pick a PDF or image and reads it whole; null when the pick is cancelled.
        /// </summary>
        public static async Task<RalsavoFile> Pick()
        {
            var result = await FilePicker.PickAsync(new PickOptions
            {
                FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.iOS, new[] { "com.adobe.pdf", "public.image" } },
                    { DevicePlatform.Android, new[] { "application/pdf", "image/jpeg", "image/png", "image/jpg" } }
                }),
                PickerTitle = "Pick a file"
            });
            if (result == null)
            {
                return null;
            }
            using (var stream = await result.OpenReadAsync())
            using (var memoryStream = new MemoryStream())
            {
                // The whole file is read synchronously into memory. DataArray is filled only after
                // the stream reaches its end, and both streams are disposed when the using blocks
                // end.
                stream.CopyTo(memoryStream);
                return new RalsavoFile { FileName = result.FileName, DataArray = memoryStream.ToArray() };
            }
        }
    }
}
