/*
 * Holds shared constants and two string helpers used by UI and loading code. GetTimeString splits
 * a second count into day, hour, minute and second parts and formats them with the TimeUnitFormat
 * patterns, and AmountToString shortens large amounts with a K suffix. Nested structs group
 * colors, asset folder and prefix names, rich-text formats and PlayerPrefs keys. Server builds the
 * asset bundle address from the base Url, the app version and the bundle platform. PlayerVehicle
 * and ExoError are small data holders.
 */
using System;
using UnityEngine;

namespace TurboSquad
{
	public static class Constants
	{
		public const string ProductTitleFormat = "com.elvalio.turbosquad.";

		/// <summary>
		/// Appends at most length nonzero units, largest first, and zero units are skipped without
		/// counting toward length. For example, 3725 s is 1 h 2 m 5 s, so length 2 gives "1H 2M ",
		/// while 3605 s with length 2 gives "1H 5S". A zero or negative remainTime, or a length of
		/// 0, gives an empty string.
		/// </summary>
		public static string GetTimeString(long remainTime, int length)
		{
			string result = string.Empty;

			TimeSpan ts = TimeSpan.FromSeconds(remainTime);

			int unitCount = 0;

			int value = ts.Days;
			if (value > 0 && unitCount < length)
			{
				result += string.Format(Constants.TimeUnitFormat.DayUnit, value.ToString());
				unitCount++;
			}

			value = ts.Hours;
			if (value > 0 && unitCount < length)
			{
				result += string.Format(Constants.TimeUnitFormat.HourUnit, value.ToString());
				unitCount++;
			}

			value = ts.Minutes;
			if (value > 0 && unitCount < length)
			{
				result += string.Format(Constants.TimeUnitFormat.MinUnit, value.ToString());
				unitCount++;
			}

			value = ts.Seconds;
			if (value > 0 && unitCount < length)
			{
				result += string.Format(Constants.TimeUnitFormat.SecondUnit, value.ToString());
				unitCount++;
			}

			return result;
		}
		/// <summary>
		/// Integer division makes the K form apply from 100000 upward and drops the remainder:
		/// 123456 becomes "123K", while 99999 stays "99999". Negative amounts always print in full.
		/// </summary>
		public static string AmountToString(int amount)
		{
			if(amount/100000 > 0)
			{
				return (amount/1000).ToString() + "K";
			}
			else
			{
				return amount.ToString();
			}
		}

		/// <summary>
		/// Joins android/android under the streaming assets folder with the platform's path
		/// separator.
		/// </summary>
		public static string AssetBundleManifestPath
        {
            get
            {
				return System.IO.Path.Combine(Application.streamingAssetsPath, System.IO.Path.Combine("android", "android"));
            }
        }
        public struct Attachment
        {
			public readonly static Mech.Data.GridAxis UnequipAxis = new Mech.Data.GridAxis(-1, -1);
        }
		public struct Color
		{
			public readonly static UnityEngine.Color DarkTextColor = new UnityEngine.Color(0.18431372549019607843137254901961f, 0.50196078431372549019607843137255f, 0.92941176470588235294117647058824f);
			public readonly static UnityEngine.Color DarkImageColor = new UnityEngine.Color(0.6f, 0.6f, 0.6f);
			public readonly static UnityEngine.Color GrayButtonColor = new UnityEngine.Color(0.4f, 0.4f, 0.4f);
			public readonly static UnityEngine.Color GrayGradationColor = new UnityEngine.Color(0.7f, 0.7f, 0.7f);
			public readonly static UnityEngine.Color OrangeBtnColor = new UnityEngine.Color(0.93f, 0.47f, 0f);
			public readonly static UnityEngine.Color OrangeGradationColor = new UnityEngine.Color(1f, 0.87f, 0f);
		}
		public struct RarityColor
		{
			/// <summary>
			/// Indexed by rarity from 0 (common) to 4 (legendary), and any other index throws
			/// IndexOutOfRangeException.
			/// </summary>
			public readonly static UnityEngine.Color[] EnhancerRarityColor = new UnityEngine.Color[]
			{
				new UnityEngine.Color(0.53f, 0.51f, 0.6f, 1f), //common
				new UnityEngine.Color(0.35f, 0.7f, 0.35f, 1f), //uncommon
				new UnityEngine.Color(0.27f, 0.6f, 0.85f, 1f), //rare
				new UnityEngine.Color(0.72f, 0.38f, 0.87f, 1f), // epic
				new UnityEngine.Color(1f, 0.7f, 0f, 1f) //legendary
			};
	}

		public class Server
		{
			public static string Url 
			{ 
				get
				{
					string url;
					if (Debug.isDebugBuild)
					{
						url = Address.Live;
					}
					else
					{
						url = Address.Live;
					}

					return url;
				}
			}
			/// <summary>
			/// Appends "/assetbundles/&lt;app version&gt;/&lt;platform&gt;/" to Url, so version 1.2
			/// gives the path "/assetbundles/1.2/android/". The trailing slash lets a bundle name
			/// be appended directly.
			/// </summary>
			public static string AssetBundleUrl
            {
                get
                {
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.Append(Url).AppendFormat("/assetbundles/{0}/{1}/", Application.version, Asset.BundlePlatform);

					return sb.ToString();
                }
            }

			public struct Address
			{
				public const string Test = "https://galaxy-test-2.elvalio.example";
				public const string Live = "https://galaxy-test-2.elvalio.example";
			}
		}

		public struct Asset
		{
			public const string VehicleFolder = "vehicles";
			public const string AttachmentFolder = "attachments";
			public const string AttachmentDataFolder = "attachments_data";
			public const string GunSpecDataFolder = "gun_spec";
			public const string VehiclePrefix = "vehicle_";
			public const string AttachmentPrefix = "attachment_";

			public const string CraftRequirementFolder = "craft";
			public const string CraftRequirementPrefix = "craft_requirement_";

			public const string ItemFolder = "items";
			public const string ItemPrefix = "item_";

			public const string SellFolder = "sells";
			public const string SellPrefix = "sell_";
			public const string UpgradeFolder = "upgrades";
			public const string UpgradePrefix = "upgrade_";

			public const string VehicleSkillFolder = "skill";

			public const string AssetBundleExtension = "";

			public const string AIStyleFolder = "ai_styles";
			public const string AIStylePrefix = "style_";

			public const string SpriteAtlasFolder = "spriteatlas";

			public const string BundlePlatform = "android";
		}
		public struct StringFormat
		{
			public const string AmountFormat = "x {0}";
			/// <summary>
			/// Both formats take the amount as {0} and a second value as {1}, which is wrapped in a
			/// rich-text color tag that differs between the two.
			/// </summary>
			public const string EnoughAmountFormat = "x {0} <color=#aaff00ff>({1})</color>";
			public const string NotEnoughAmountFormat = "x {0} <color=#ff0000ff>({1})</color>";
		}
		public struct PlayerPrefsKey
		{
			public const string AssetBundleManifestCRC = "AssetBundleManifestCRC";
			public const string AutoCameraCentering = "AutoCameraCentering";
			public const string PowerSaving = "PowerSaving";
		}
		public struct TimeUnitFormat
		{
			/// <summary>
			/// Every unit except seconds ends with a space, so GetTimeString can join units
			/// directly. When seconds are not printed, the result keeps a trailing space.
			/// </summary>
			public const string SecondUnit = "{0}S";
			public const string MinUnit = "{0}M ";
			public const string HourUnit = "{0}H ";
			public const string DayUnit = "{0}D ";
		}
		public struct Unit
		{
			public const string SecondUnit = "s";
			public const string FireRateUnit = " rpm";
			public const string PercentUnit = "%";
		}
	}

	/// <summary>
	/// Serializable record of a vehicle data id and its JSON-encoded data.
	/// </summary>
	[System.Serializable]
    public class PlayerVehicle
    {
        public int DataId;
        public string JsonData;
    }

    /// <summary>
    /// Immutable pair of an error code and a message, set once in the constructor.
    /// </summary>
    public class ExoError
    {
        public readonly int Code;
		public readonly string Message;

        public ExoError(int code, string msg)
        {
            Code = code;
            Message = msg;
        }
    }
}
