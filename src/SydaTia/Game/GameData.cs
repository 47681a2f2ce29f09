/*
 * Holds the player's saved coin total and farm data, and keeps the last play time in PlayerPrefs.
 * Coins are held as a BigInteger, with strCoins as its string copy. AddGoldCount rewrites that
 * string, and GetCoins parses it on first use.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class GameData : IDataClass
	{
		private BigInteger m_GoldCount;

		public string strCoins;
		public FarmData farmData;

		public GameData() 
		{
			SetDirtyRecorder( PlayerInfoMgr.dataDirtyRecorder );
		}

		public static string LastPlayTimeString
		{
			get
			{
				return PlayerPrefs.GetString( "LastPlayTime", string.Empty );
			}
			set
			{
				// Only a later time replaces a stored one. If 100 is stored and the new value is
				// 90, 100 is kept.
				if ( !string.IsNullOrEmpty( PlayerPrefs.GetString( "LastPlayTime", string.Empty ) ) )
				{
					long lPre = 0;
					long.TryParse( PlayerPrefs.GetString( "LastPlayTime" ), out lPre );

					long lNew = 0;
					long.TryParse( value, out lNew );
					if ( lNew > lPre )
					{
						PlayerPrefs.SetString( "LastPlayTime", value );
					}
				}
				else
				{
					PlayerPrefs.SetString( "LastPlayTime", value );
				}

			}
		}

		public BigInteger GetCoins()
		{
			if ( m_GoldCount == null )
			{
				m_GoldCount = new BigInteger( strCoins );
			}

			return m_GoldCount;
		}

		public override void InitWithEmptyData()
		{
			farmData = new FarmData();

			if (string.IsNullOrEmpty(strCoins))
			{
				strCoins = "1000";
				Log.i("new data");
			}
			m_GoldCount = new BigInteger( strCoins );

		}

		public override void OnDataLoadFinish()
		{
			farmData.SetDirtyRecorder( PlayerInfoMgr.dataDirtyRecorder );
		}

		public void ResetData()
		{
			farmData.ResetDataDirty();
			// Clearing strCoins makes InitWithEmptyData apply the starting 1000 again.
			strCoins = null;
			InitWithEmptyData();
		}

		public void AddGoldCount( BigInteger count )
		{
			m_GoldCount += count;
			// The total never goes below zero: 50 plus -80 stores 0.
			if ( m_GoldCount < 0 )
			{
				m_GoldCount = 0;
			}
			strCoins = m_GoldCount.ToString();
			SetDataDirty();
		}
	}
}
