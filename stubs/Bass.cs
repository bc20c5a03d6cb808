// A plain stand-in for the Bass.Net wrapper of the BASS audio library and for the sound device, not the library itself.
// It plays no sound: it reads a PCM WAV file's header and moves each playing channel's position on with the clock,
// so that the program's playback, seeking and jump-back code runs. The real Bass.Net and bass.dll replace it for sound.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Un4seen.Bass
{
	[Flags]
	public enum BASSFlag
	{
		BASS_SAMPLE_FLOAT = 1,
		BASS_MUSIC_PRESCAN = 2
	}

	[Flags]
	public enum BASSInit
	{
		BASS_DEVICE_DEFAULT = 0
	}

	public static class Bass
	{
		private class Channel
		{
			public int BytesPerSecond;
			public int FrameSize;
			public long Length;
			public long Position;
			public Stopwatch Clock = new Stopwatch();

			public long CurrentPosition()
			{
				long moved = (long)(Clock.Elapsed.TotalSeconds * BytesPerSecond) / FrameSize * FrameSize;
				return Math.Min(Length, Position + moved);
			}
		}

		private static readonly object sync = new object();
		private static readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
		private static readonly HashSet<int> plugins = new HashSet<int>();
		private static int lastHandle;

		/// <summary>
		/// This stub always reports success and opens no device, unlike BASS, whose BASS_Init
		/// returns false when the device can't be set up.
		/// </summary>
		public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
		{
			return true;
		}

		public static bool BASS_Free()
		{
			return true;
		}

		/// <summary>
		/// Any existing file gets a handle here and nothing is loaded, unlike BASS, which returns 0
		/// for a file that isn't a valid plugin.
		/// </summary>
		public static int BASS_PluginLoad(string file)
		{
			if (!File.Exists(file))
				return 0;
			lock (sync)
			{
				plugins.Add(++lastHandle);
				return lastHandle;
			}
		}

		public static bool BASS_PluginFree(int handle)
		{
			lock (sync)
				return plugins.Remove(handle);
		}

		/// <summary>Opens a PCM WAV file; 0 when the file can't be read or its format is unknown.</summary>
		public static int BASS_StreamCreateFile(string file, long offset, long length, BASSFlag flags)
		{
			Channel channel;
			try
			{
				// Here offset and length are ignored and only PCM WAV is read, whereas BASS
				// honours them and opens other formats such as MP3.
				using (var reader = new BinaryReader(File.OpenRead(file)))
					channel = ReadWaveHeader(reader, (flags & BASSFlag.BASS_SAMPLE_FLOAT) != 0);
			}
			catch (Exception)
			{
				return 0;
			}
			if (channel == null)
				return 0;
			lock (sync)
			{
				channels.Add(++lastHandle, channel);
				return lastHandle;
			}
		}

		private static Channel ReadWaveHeader(BinaryReader reader, bool floatSamples)
		{
			if (ReadId(reader) != "RIFF")
				return null;
			reader.ReadInt32();
			if (ReadId(reader) != "WAVE")
				return null;
			int channelCount = 0, sampleRate = 0, sampleSize = 0;
			while (true)
			{
				string id = ReadId(reader);
				long size = reader.ReadUInt32();
				if (id == "fmt ")
				{
					if (reader.ReadInt16() != 1)
						return null;
					channelCount = reader.ReadInt16();
					sampleRate = reader.ReadInt32();
					reader.ReadInt32();
					reader.ReadInt16();
					sampleSize = reader.ReadInt16() / 8;
					size -= 16;
				}
				else if (id == "data")
				{
					if (channelCount <= 0 || sampleRate <= 0 || sampleSize <= 0)
						return null;
					int decodedSampleSize = floatSamples ? 4 : sampleSize;
					var channel = new Channel();
					channel.FrameSize = channelCount * decodedSampleSize;
					channel.BytesPerSecond = sampleRate * channel.FrameSize;
					channel.Length = size / (channelCount * sampleSize) * channel.FrameSize;
					return channel;
				}
				reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
			}
		}

		private static string ReadId(BinaryReader reader)
		{
			return Encoding.ASCII.GetString(reader.ReadBytes(4));
		}

		public static bool BASS_StreamFree(int handle)
		{
			lock (sync)
				return channels.Remove(handle);
		}

		public static bool BASS_ChannelPlay(int handle, bool restart)
		{
			lock (sync)
			{
				Channel channel;
				if (!channels.TryGetValue(handle, out channel))
					return false;
				if (restart)
				{
					channel.Position = 0;
					channel.Clock.Reset();
				}
				channel.Clock.Start();
				return true;
			}
		}

		public static bool BASS_ChannelPause(int handle)
		{
			return Hold(handle);
		}

		public static bool BASS_ChannelStop(int handle)
		{
			return Hold(handle);
		}

		private static bool Hold(int handle)
		{
			lock (sync)
			{
				Channel channel;
				if (!channels.TryGetValue(handle, out channel))
					return false;
				channel.Position = channel.CurrentPosition();
				channel.Clock.Reset();
				return true;
			}
		}

		public static long BASS_ChannelGetLength(int handle)
		{
			lock (sync)
			{
				Channel channel;
				return channels.TryGetValue(handle, out channel) ? channel.Length : -1;
			}
		}

		public static long BASS_ChannelGetPosition(int handle)
		{
			lock (sync)
			{
				Channel channel;
				return channels.TryGetValue(handle, out channel) ? channel.CurrentPosition() : -1;
			}
		}

		/// <summary>Moves to a position in bytes; false outside the stream.</summary>
		public static bool BASS_ChannelSetPosition(int handle, long pos)
		{
			lock (sync)
			{
				Channel channel;
				if (!channels.TryGetValue(handle, out channel) || pos < 0 || pos > channel.Length)
					return false;
				channel.Position = pos / channel.FrameSize * channel.FrameSize;
				if (channel.Clock.IsRunning)
					channel.Clock.Restart();
				return true;
			}
		}

		public static bool BASS_ChannelSetPosition(int handle, double seconds)
		{
			lock (sync)
			{
				Channel channel;
				if (!channels.TryGetValue(handle, out channel))
					return false;
				return BASS_ChannelSetPosition(handle, (long)(seconds * channel.BytesPerSecond));
			}
		}

		public static double BASS_ChannelBytes2Seconds(int handle, long pos)
		{
			lock (sync)
			{
				Channel channel;
				return channels.TryGetValue(handle, out channel) ? (double)pos / channel.BytesPerSecond : -1;
			}
		}
	}
}
