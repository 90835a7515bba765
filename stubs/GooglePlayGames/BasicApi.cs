// Stands in for the Google Play Games plug-in's BasicApi, Native and Com.Google.Android.Gms names that src uses but doesn't define.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();
		public bool EnableSavedGames { get; private set; }

		public class Builder
		{
			bool enableSavedGames;

			public Builder EnableSavedGames()
			{
				enableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { EnableSavedGames = enableSavedGames };
			}
		}
	}

	public enum CommonStatusCodes { SuccessCached = -1, Success = 0 }

	/// <summary>
	/// Only two members here; the plug-in's ResponseStatus also has stale, license, authorization,
	/// update and timeout values.
	/// </summary>
	public enum ResponseStatus { Success = 1, InternalError = -2 }

	/// <summary>
	/// Empty here; the plug-in's PlayerStats carries the player's statistics.
	/// </summary>
	public class PlayerStats
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}

namespace GooglePlayGames.Native
{
	public class NativeClient
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public abstract class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.Native.Cwrapper
{
	public static class Types
	{
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public abstract class PendingResult<R>
	{
	}

	public class GoogleApiClient
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
