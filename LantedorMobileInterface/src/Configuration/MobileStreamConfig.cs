/*
 * Holds a video stream's width, height and frame rate, and converts between that resolution and
 * the named levels Low, Medium, High and Native through the Quality property. Width and height
 * have private setters, so they change only through the constructor or by writing Quality, which
 * always sets both together from a preset pair.
 */
namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>
    /// Mobile streaming configuration
    /// </summary>
    public class MobileStreamConfig
    {
        public int ResolutionWidth { get; private set; } = VideoLowResolutionX;
        public int ResolutionHeigth { get; private set; } = VideoLowResolutionY;
        public int Fps { get; set; } = 15;

        /// <summary>
        /// Width and height pairs for each preset; the Quality setter copies a pair as is, and the
        /// getter compares only the X values.
        /// </summary>
        public const int VideoLowResolutionX = 320;
        public const int VideoLowResolutionY = 240;
        public const int VideoMediumResolutionX = 640;
        public const int VideoMediumResolutionY = 480;
        public const int VideoHighResolutionX = 1280;
        public const int VideoHighResolutionY = 1024;

        /// <summary>
        /// Video quality low
        /// </summary>
        public const string VideoQualityLow = "Low";
        /// <summary>
        /// Video quality medium
        /// </summary>
        public const string VideoQualityMedium = "Medium";
        /// <summary>
        /// Video quality high
        /// </summary>
        public const string VideoQualityHigh = "High";
        /// <summary>
        /// Default video quality
        /// </summary>
        public const string VideoQualityDefault = "Default";
        /// <summary>
        /// Default and provide by camera
        /// </summary>
        public const string VideoQualityNative = "Native";

        public string Quality
        {
            get
            {
                // Only width is checked, and each branch is an upper bound: 500 reads as Medium,
                // 1280 as High, while 1920 or any negative width reads as Low.
                if (ResolutionWidth == 0)
                {
                    return VideoQualityNative;
                }
                else if (ResolutionWidth <= VideoLowResolutionX)
                {
                    return VideoQualityLow;
                }
                else if (ResolutionWidth <= VideoMediumResolutionX)
                {
                    return VideoQualityMedium;
                }
                else if (ResolutionWidth <= VideoHighResolutionX)
                {
                    return VideoQualityHigh;
                }
                else return VideoQualityLow;
            }
            set
            {
                // Any other string, including VideoQualityDefault and null, reaches the default
                // branch and gives 320x240, so reading Quality afterwards returns Low.
                switch (value)
                {
                    case VideoQualityLow:
                        ResolutionWidth = VideoLowResolutionX;
                        ResolutionHeigth = VideoLowResolutionY;
                        break;
                    case VideoQualityMedium:
                        ResolutionWidth = VideoMediumResolutionX;
                        ResolutionHeigth = VideoMediumResolutionY;
                        break;
                    case VideoQualityHigh:
                        ResolutionWidth = VideoHighResolutionX;
                        ResolutionHeigth = VideoHighResolutionY;
                        break;
                    case VideoQualityNative:
                        // Native stores 0x0, which the getter maps back to Native.
                        ResolutionWidth = 0;
                        ResolutionHeigth = 0;
                        break;
                    default:
                        ResolutionWidth = VideoLowResolutionX;
                        ResolutionHeigth = VideoLowResolutionY;
                        break;
                }
            }
        }

        /// <summary>
        /// Values are stored without checks, so a 1920x1080 stream can be built here even though
        /// Quality will report it as Low.
        /// </summary>
        public MobileStreamConfig(int resolutionWidth, int resolutionHeigth, int fps)
        {
            ResolutionWidth = resolutionWidth;
            ResolutionHeigth = resolutionHeigth;
            Fps = fps;
        }

        /// <summary>
        /// The copy keeps this instance's width, height and frame rate, so later changes to one do
        /// not affect the other.
        /// </summary>
        public MobileStreamConfig Clone()
        {
            return new MobileStreamConfig(ResolutionWidth, ResolutionHeigth, Fps);
        }
    }
}
