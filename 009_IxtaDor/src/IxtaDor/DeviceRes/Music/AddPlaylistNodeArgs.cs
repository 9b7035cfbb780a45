/*
 * Event data that bundles a playlist, a node count and a boolean source flag; the constructor sets
 * all three, and the setters let handlers replace them.
 */
using System;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Music
{
	public class AddPlaylistNodeArgs : EventArgs
	{
		private IPlaylist playlist;
		private int nodeCount;
		private bool isFromItunes;
		
		public AddPlaylistNodeArgs(IPlaylist playlist, int nodeCount, bool isFromItunes)
		{
			this.playlist = playlist;
			this.nodeCount = nodeCount;
			this.isFromItunes = isFromItunes;
		}
		
		public IPlaylist Playlist
		{
			get { return playlist; }
			set { playlist = value; }
		}
		/// <summary>
		/// Stored exactly as passed in, so zero or negative counts are not rejected.
		/// </summary>
		public int NodeCount
		{
			get { return nodeCount; }
			set { nodeCount = value; }
		}
		public bool IsFromItunes
		{
			get { return isFromItunes; }
			set { isFromItunes = value; }
		}
    }
}
