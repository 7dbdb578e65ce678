using System;
using System.Collections.Generic;
using System.Linq;

namespace PrintSizeConverter
{
    /// <summary>
    /// Pixel sizes of images and videos on the main social-media platforms.
    ///
    /// For each platform this gives the canonical pixel sizes for the usual formats: a square and the recommended vertical post,
    /// a landscape post, the vertical format of stories, reels and Shorts, the video thumbnail, the cover or banner, the event or
    /// page cover, the profile picture and the profile grid, plus the pixel dimensions of the link preview image, the email header
    /// and the website hero image.
    ///
    /// Numbers follow each platform's published guidelines. They change from time to time, so check them against the platforms'
    /// help pages before using them in a campaign.
    /// </summary>
    public sealed class SocialMediaSize
    {
        /// <summary>
        /// Internal, so only the catalog creates entries. The PixelSize constructor throws if
        /// either dimension is below 1. A null note means there is nothing to add.
        /// </summary>
        internal SocialMediaSize(string platform, SocialFormat format, int width, int height, string note = null)
        {
            Platform = platform;
            Format = format;
            Size = new PixelSize(width, height);
            Note = note;
        }

        /// <summary>The platform, e.g. "Instagram". "Web &amp; email" groups the Open Graph, web and email sizes.</summary>
        public string Platform { get; }

        /// <summary>Which format this size is for: a post, a story, a profile or page cover, an email header, and so on.</summary>
        public SocialFormat Format { get; }

        /// <summary>Width and height in pixels at the exact resolution the platform expects.</summary>
        public PixelSize Size { get; }

        /// <summary>The aspect ratio of <see cref="Size"/>.</summary>
        public AspectRatio AspectRatio { get { return Size.AspectRatio; } }

        /// <summary>A short reminder about how the placement crops or groups the image, or <see langword="null"/> when there is nothing special.</summary>
        public string Note { get; }

        /// <summary>A human-readable name for <see cref="Format"/>.</summary>
        public string Name { get { return SocialMediaSizes.GetDisplayName(Format); } }

        public override string ToString()
        {
            // The string uses Size's own ToString. For example: "Instagram · Square post · 1080 ×
            // 1080".
            return Platform + " · " + Name + " · " + Size;
        }
    }

    /// <summary>
    /// The per-platform pixel-size catalog.
    /// </summary>
    public static class SocialMediaSizes
    {
        /// <summary>When the numbers below were last checked against the platform guidelines (YYYY-MM).</summary>
        public const string LastChecked = "2026-10";

        /// <summary>The group label used for the Open Graph/email-client rows.</summary>
        public const string WebPlatform = "Web & email";

        /// <summary>Every entry, grouped by platform in a fixed order (<see cref="Platforms"/> follows the same order).</summary>
        public static IReadOnlyList<SocialMediaSize> All
        {
            // The Lazy builds the catalog once, on first access, and then returns the same array
            // every time. An invalid row throws here on first use.
            get { return Catalog.Value; }
        }

        /// <summary>The platform names, in the same order as they appear in <see cref="All"/>.</summary>
        public static IReadOnlyList<string> Platforms
        {
            // A new list is built on every call. This grouping holds only while each platform's
            // rows stay together in Catalog.
            get { return All.Select(s => s.Platform).Distinct().ToList(); }
        }

        /// <summary>Every size for one platform, in the same order as they appear in <see cref="All"/>.</summary>
        public static IReadOnlyList<SocialMediaSize> For(string platform)
        {
            // The match ignores case, and an unknown or null name gives an empty list rather than
            // an exception.
            return All.Where(s => string.Equals(s.Platform, platform, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Every size that is for one particular format, in the same order as they appear in <see cref="All"/>.</summary>
        public static IReadOnlyList<SocialMediaSize> WithFormat(SocialFormat format)
        {
            // A new list is built on every call, and a format with no entries gives an empty list.
            return All.Where(s => s.Format == format).ToList();
        }

        /// <summary>
        /// WebHero has no case of its own. It falls to default together with any value outside the
        /// declared members, so a new SocialFormat member needs its own case here.
        /// </summary>
        public static string GetDisplayName(SocialFormat format)
        {
            switch (format)
            {
                case SocialFormat.SquarePost: return "Square post";
                case SocialFormat.PortraitPost: return "Portrait post";
                case SocialFormat.LandscapePost: return "Landscape post";
                case SocialFormat.Story: return "Story";
                case SocialFormat.VerticalVideo: return "Vertical video";
                case SocialFormat.Thumbnail: return "Video thumbnail";
                case SocialFormat.Cover: return "Cover / banner";
                case SocialFormat.EventCover: return "Event / page cover";
                case SocialFormat.ProfilePicture: return "Profile picture";
                case SocialFormat.ProfileGrid: return "Profile grid";
                case SocialFormat.Pin: return "Pin";
                case SocialFormat.LinkPreview: return "Link preview";
                case SocialFormat.EmailHeader: return "Email header";
                default: return "Website hero image";
            }
        }

        /// <summary>
        /// This short helper keeps each catalog row on one line.
        /// </summary>
        private static SocialMediaSize S(string platform, SocialFormat format, int w, int h, string note = null)
        {
            return new SocialMediaSize(platform, format, w, h, note);
        }

        /// <summary>
        /// Row order defines the order of All and of every filtered list, and rows for one platform
        /// must stay next to each other. Sizes reduce to the ratios the enum names, for example
        /// 1080 × 1350 is 4:5 and 1080 × 1920 is 9:16.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<SocialMediaSize>> Catalog = new Lazy<IReadOnlyList<SocialMediaSize>>(() => new[]
        {
            // Facebook.
            S("Facebook", SocialFormat.LandscapePost, 1200, 630),
            S("Facebook", SocialFormat.SquarePost, 1080, 1080),
            S("Facebook", SocialFormat.PortraitPost, 1080, 1350),
            S("Facebook", SocialFormat.Story, 1080, 1920, "Keep text away from the top and bottom 250 px."),
            S("Facebook", SocialFormat.Cover, 851, 315, "Shown at 820 × 312 on computers and cropped to 640 × 360 on phones: keep the important part in the middle."),
            S("Facebook", SocialFormat.EventCover, 1920, 1005),
            S("Facebook", SocialFormat.ProfilePicture, 720, 720, "Shown as a circle."),

            // YouTube.
            S("YouTube", SocialFormat.Thumbnail, 1280, 720),
            S("YouTube", SocialFormat.VerticalVideo, 1080, 1920, "Shorts."),
            S("YouTube", SocialFormat.Cover, 2560, 1440, "Channel banner. Only the middle 1546 × 423 is visible on every device."),
            S("YouTube", SocialFormat.ProfilePicture, 800, 800, "Shown as a circle."),

            // Instagram.
            S("Instagram", SocialFormat.PortraitPost, 1080, 1350, "Takes the most space in the feed."),
            S("Instagram", SocialFormat.SquarePost, 1080, 1080),
            S("Instagram", SocialFormat.LandscapePost, 1080, 566),
            S("Instagram", SocialFormat.Story, 1080, 1920, "Stories and reels. Keep text away from the top and bottom 250 px."),
            S("Instagram", SocialFormat.ProfileGrid, 1080, 1440, "The profile grid shows posts cropped to 3:4."),
            S("Instagram", SocialFormat.ProfilePicture, 320, 320, "Shown as a circle."),

            // TikTok.
            S("TikTok", SocialFormat.VerticalVideo, 1080, 1920, "Videos and covers. Keep text out of the bottom 20%, where captions and buttons sit."),
            S("TikTok", SocialFormat.ProfilePicture, 400, 400, "Shown as a circle."),

            // Pinterest.
            S("Pinterest", SocialFormat.Pin, 1000, 1500),
            S("Pinterest", SocialFormat.SquarePost, 1000, 1000),
            S("Pinterest", SocialFormat.Cover, 800, 450),
            S("Pinterest", SocialFormat.ProfilePicture, 600, 600, "Shown as a circle."),

            // X (formerly Twitter).
            S("X", SocialFormat.LandscapePost, 1600, 900),
            S("X", SocialFormat.Cover, 1500, 500, "Header image. The profile picture covers part of the bottom left."),
            S("X", SocialFormat.ProfilePicture, 400, 400, "Shown as a circle."),

            // LinkedIn.
            S("LinkedIn", SocialFormat.LandscapePost, 1200, 627),
            S("LinkedIn", SocialFormat.SquarePost, 1080, 1080),
            S("LinkedIn", SocialFormat.PortraitPost, 1080, 1350),
            S("LinkedIn", SocialFormat.Cover, 1584, 396, "Personal profile banner."),
            S("LinkedIn", SocialFormat.EventCover, 1128, 191, "Company page cover."),
            S("LinkedIn", SocialFormat.ProfilePicture, 400, 400, "Shown as a circle."),

            // Threads.
            S("Threads", SocialFormat.PortraitPost, 1080, 1350),
            S("Threads", SocialFormat.SquarePost, 1080, 1080),
            S("Threads", SocialFormat.Story, 1080, 1920),
            S("Threads", SocialFormat.ProfilePicture, 320, 320, "Shown as a circle."),

            // Open Graph, web and email.
            S(WebPlatform, SocialFormat.LinkPreview, 1200, 630, "Open Graph image (og:image), used by most apps when a link is shared."),
            S(WebPlatform, SocialFormat.WebHero, 1920, 1080),
            S(WebPlatform, SocialFormat.EmailHeader, 600, 200, "Most email layouts are 600 px wide; export at 1200 × 400 for sharp high-DPI screens."),
        });
    }
}
