namespace PrintSizeConverter
{
    /// <summary>How an image is placed in a frame of another shape.</summary>
    public enum FitMode
    {
        /// <summary>
        /// Fit is the first member, so it is also the value of default(FitMode).
        /// </summary>
        Fit,
        Fill
    }

    /// <summary>Whether a size is taller than it is wide.</summary>
    public enum Orientation
    {
        /// <summary>
        /// Portrait is the first member, so it is default(Orientation), and both PhysicalSize and
        /// PixelSize report a square as Portrait.
        /// </summary>
        Portrait,
        Landscape
    }

    /// <summary>The family a paper format belongs to.</summary>
    public enum PaperCategory
    {
        /// <summary>ISO 216 "A" series.</summary>
        IsoA,
        /// <summary>North American paper sizes.</summary>
        NorthAmerican,
        /// <summary>ISO 216 "B" series.</summary>
        IsoB,
        /// <summary>Envelopes.</summary>
        Envelope,
        /// <summary>Photo print sizes.</summary>
        Photo,
        /// <summary>Postcard and business card sizes.</summary>
        Card,
        /// <summary>ANSI engineering drawing sheets.</summary>
        Ansi,
        /// <summary>US architectural drawing sheets.</summary>
        Architectural,
        /// <summary>JIS (Japan) B series, which uses slightly different dimensions than ISO B.</summary>
        JisB
    }

    /// <summary>
    /// How good a print is expected to look at a given resolution.
    /// </summary>
    public enum PrintQuality
    {
        /// <summary>
        /// Declared from worst to best, so the underlying values 0 to 3 rise with quality.
        /// Reordering the members would change any numeric comparison or sort done on them.
        /// </summary>
        Poor,
        Fair,
        Good,
        Excellent
    }
	
    /// <summary>The kind of image a social-media pixel size is for.</summary>
    public enum SocialFormat
    {
        /// <summary>1:1 feed post (Facebook, Instagram, LinkedIn, Pinterest, Threads).</summary>
        SquarePost,

        /// <summary>Recommended vertical post that takes the most space in the feed (Facebook, Instagram,
        /// LinkedIn and Threads, 4:5).</summary>
        PortraitPost,

        /// <summary>Landscape post (Facebook, Instagram, LinkedIn, X).</summary>
        LandscapePost,

        /// <summary>Vertical story/reel format (Facebook, Instagram and Threads, 9:16).</summary>
        Story,

        /// <summary>Vertical video (TikTok and YouTube Shorts 9:16). Same dimensions as <see cref="Story"/>.</summary>
        VerticalVideo,

        /// <summary>Video thumbnail (YouTube 16:9).</summary>
        Thumbnail,

        /// <summary>Page/channel/profile header image (Facebook cover, YouTube channel banner, Pinterest cover, X header, LinkedIn personal profile banner).</summary>
        Cover,

        /// <summary>Event or page cover (Facebook event cover, LinkedIn company page cover).</summary>
        EventCover,

        /// <summary>Profile and avatar picture. Displayed as a circle on all platforms, but stored at a square pixel size.</summary>
        ProfilePicture,

        /// <summary>Profile grid image (Instagram posts are cropped to fit a 3:4 portrait grid tile).</summary>
        ProfileGrid,

        /// <summary>Pinterest pin image.</summary>
        Pin,

        /// <summary>Open Graph /  social "card" preview image (the image each site supplies for its own links).</summary>
        LinkPreview,

        /// <summary>Email header banner.</summary>
        EmailHeader,

        /// <summary>Fullscreen website hero image.</summary>
        WebHero
    }
}
