/*
 * Describes one requested video stream: the camera, how the stream is delivered, which formats the
 * client accepts, the playback loop and timeline, and optional transcoding size, frame rate and
 * speed. AreTranscodingParametersValid checks that each setting's source agrees with whether an
 * explicit value is given. IsCompatible compares the settings that shape the produced video
 * against another Stream, and Clone copies a Stream for separate changes. ResetMseOnSeek derives a
 * browser workaround flag from the stored user-agent string.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Media.Gateway.Client.Common
{
	public class Stream
	{
		public Guid StreamId{get;set;}
		public SupportedCommunicationFormat SelectedCommunication{get;set;}= SupportedCommunicationFormat.SignalR;
		public List<SupportedVideoFormat> SupportedVideoFormats {get;set;}= new List<SupportedVideoFormat>();
		public SupportedVideoFormat? SelectedVideoFormat {get;set;}
		public Guid Camera{get;set;}
		public StreamUsage? LiveStreamUsage{get;set;}
		public string SignalRConnectionId{get;set;}
		//Playback specific info
		public SerializableDateTimeSpan Loop{get;set;}
		public SerializableDateTimeSpan Timeline{get;set;}
	    public bool? HasTimeline { get; set; }

        //user-agent header from client, to be used for workarounds
        public string UserAgent{ get; set; }

		//transcoding settings
		public ConfigurationSource ResolutionSource{get;set;}
		public int? TranscodingWidth{ get; set; }
		public int? TranscodingHeight{ get; set; }

		public ConfigurationSource FpsSource{get;set;}
		public double? Fps{get;set;}		

		public double? Speed{get;set;}

		//Additional info
		public Dictionary<string, string> ExtraInfo{ get; private set; }= new Dictionary<string, string>();

		//Validation
		public bool AreTranscodingParametersValid{
			// Resolution and frame rate follow the same rule. Unspecified fails. Server default or
			// input stream fails when an explicit value is also given, and for resolution only
			// when both width and height are given. UseSpecific needs a value above the minimum.
			// Any enum value outside these cases passes through.
			get{

				switch(ResolutionSource)
				{
					case ConfigurationSource.Unspecified:
						return false;
					case ConfigurationSource.UseServerDefault:
					case ConfigurationSource.UseInputStream:
						if( TranscodingWidth != null && TranscodingHeight != null )
							return false;
						break;
					case ConfigurationSource.UseSpecific:
						// Each side must exceed 32 pixels, e.g. 640x32 fails. A null side compares
						// false and passes, so 640 with a null height is accepted.
						if( TranscodingHeight <= 32 || TranscodingWidth <= 32 )
							return false;
						break;
				}

				switch(FpsSource)
				{
					case ConfigurationSource.Unspecified:
						return false;
					case ConfigurationSource.UseServerDefault:
					case ConfigurationSource.UseInputStream:
						if(Fps != null )
							return false;
						break;
					case ConfigurationSource.UseSpecific:
						// Zero or a negative rate fails; a null Fps compares false and passes.
						if(Fps <= 0 )
							return false;
						break;
				}

				return true;
			}
		}

        /// <summary>
        /// Reset MediaSource when seeking in playback mode. Workaround for wrong behavior on IE/EDGE browser 
        /// </summary>
        public bool ResetMseOnSeek => UserAgent != null && (UserAgent.Contains("MSIE") || UserAgent.Contains("Trident") || UserAgent.Contains("Edge"));

        public int Generation { get; set; }

	    /// <summary>
	    /// Forwards to Loop and Timeline, skipping whichever is null.
	    /// </summary>
	    internal void SanitizeUtcTime()
	    {
	        Loop?.SanitizeUtcTime();
	        Timeline?.SanitizeUtcTime();
	    }

		/// <summary>
		/// Creates new collections for the format list and ExtraInfo, but Loop and Timeline are the
		/// same span objects as in the source, so changing one through the clone changes the
		/// original too. UserAgent and HasTimeline are not copied and stay null in the clone.
		/// </summary>
		public Stream Clone()
		{
			var ret = new Stream()
			{
				StreamId = this.StreamId,
				SelectedCommunication = this.SelectedCommunication,
				SelectedVideoFormat = this.SelectedVideoFormat,
				Camera = this.Camera,
				LiveStreamUsage = this.LiveStreamUsage,
				SignalRConnectionId = this.SignalRConnectionId,
				Loop = this.Loop,
				Timeline = this.Timeline,
				Speed = this.Speed,
				ResolutionSource = this.ResolutionSource,
				TranscodingWidth = this.TranscodingWidth,
				TranscodingHeight = this.TranscodingHeight,
				FpsSource = this.FpsSource,
				Fps = this.Fps,
				Generation = this.Generation,
				ExtraInfo = new Dictionary<string, string>(ExtraInfo)
			};

			// Adds into the clone's own list, which its initializer created, so the two lists are
			// separate.
			foreach(var videoFormat in SupportedVideoFormats)
			{
				ret.SupportedVideoFormats.Add(videoFormat);
			}

			return ret;
		}

		/// <summary>
		/// Returns two lines. The first holds the camera, stream id, format, connection id and user
		/// agent. The second holds the communication type, the optional settings, the loop span
		/// when set, and always ends with the generation as Gen#n.
		/// </summary>
		public override string ToString ()
		{
			var ret = $"{Camera}/{StreamId} in {SelectedVideoFormat} (SignalR: {SignalRConnectionId}, UserAgent: {UserAgent})";

			var qp = string.Empty;
			qp += $"Selected Communication {SelectedCommunication}";

			if(LiveStreamUsage != null)
				qp += $" LiveStreamUsage {LiveStreamUsage}";

			if(Speed != null)
				qp += $" at {Speed}x";

			if(TranscodingWidth != 0 && TranscodingHeight != 0)
				qp += $" in {TranscodingWidth}x{TranscodingHeight} from {ResolutionSource}";

			if( Fps != default(double) )
				qp += $" {Fps} fps from {FpsSource}";

			if( Loop != null )
				qp += $" [{Loop}]";
			qp += $" Gen#{Generation}";

			ret += $"\n{qp}";

			return ret.ToString();
		}

		/// <summary>
		/// Requires equal communication, camera, usage, resolution and frame-rate settings and
		/// speed. The other stream must also list this stream's selected format among its supported
		/// formats, so swapping the two streams can change the result. SelectedVideoFormat must be
		/// set, because .Value on a null throws InvalidOperationException. A null other throws on
		/// the first comparison. StreamId, Loop, Timeline and Generation are not compared.
		/// </summary>
		public bool IsCompatible (Stream other)
		{
			if( SelectedCommunication != other.SelectedCommunication )
			{
				return false;
			}

			if( !other.SupportedVideoFormats.Contains( SelectedVideoFormat.Value ) )
			{
				return false;
			}

			if( Camera != other.Camera )
			{
				return false;
			}

			if( LiveStreamUsage != other.LiveStreamUsage )
			{
				return false;
			}

			if( ResolutionSource != other.ResolutionSource )
			{
				return false;
			}

			if( TranscodingWidth != other.TranscodingWidth )
			{
				return false;
			}

			if( TranscodingHeight != other.TranscodingHeight )
			{
				return false;
			}

			if( FpsSource != other.FpsSource )
			{
				return false;
			}

			if( Fps != other.Fps )
			{
				return false;
			}

			if( Speed != other.Speed )
			{
				return false;
			}

			return true;
		}
	}
}
