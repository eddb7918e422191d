/*
 * Ad listener that logs when an ad loads or closes and runs the callback given to the constructor
 * each time an ad is closed.
 */
using System;
using Android.Gms.Ads;
using Android.Util;

namespace NordeTo.Droid.Activities
{
	public class NordeToAdListener : AdListener
	{
		private readonly Action _onAdClosed;

		public NordeToAdListener(Action onAdClosed)
		{
			_onAdClosed = onAdClosed;
		}

		public override void OnAdClosed()
		{
			Log.Debug("DEBUG", "Closed Ad! ");
			_onAdClosed();
		}

		public override void OnAdLoaded()
		{
			Log.Debug("DEBUG", "Loaded Ad! ");
			base.OnAdLoaded();
		}

	}
}
