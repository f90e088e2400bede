// Stand-in for the Android Goodies plug-in (DeadMosquito.AndroidGoodies), which calls Android's
// share sheet and gallery. Not the real plug-in: a share is printed and a gallery save writes the
// image as a PNG file under GalleryRoot.
using System;
using System.IO;
using UnityEngine;

namespace DeadMosquito.AndroidGoodies
{
    public enum ImageFormat { PNG }

    public static class AGShare
    {
        public static void ShareText(string subject, string body, bool withChooser = true, string chooserTitle = "")
        {
            Console.WriteLine("share: " + subject + ": " + body);
        }
    }

    public static class AGGallery
    {
        public static string GalleryRoot = "gallery";

        public static void SaveImageToGallery(Texture2D image, string title, string folder, ImageFormat format)
        {
            string dir = Path.Combine(GalleryRoot, folder);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, title + ".png");
            File.WriteAllBytes(file, image.EncodeToPNG());
            Console.WriteLine("gallery: saved " + file);
        }
    }
}
