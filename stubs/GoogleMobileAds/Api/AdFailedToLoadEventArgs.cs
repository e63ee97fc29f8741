/*
 * Event args for failed ad loads; the handlers forward only its Message text.
 */
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : System.EventArgs
	{
		public AdFailedToLoadEventArgs()
		{
		}
		
		/// <summary>
		///  Message
		/// </summary>		
		public string Message { get; set; }
	}

}
