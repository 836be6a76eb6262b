using UnityEngine;
using System.Collections.Generic;

namespace CYDAREL
{
	public class Lang : MonoBehaviour {
		private const int KO = 0;
		private const int EN = 1;
		
		private static int currentLang;
		private static Dictionary<string, string[]> langTable = new Dictionary<string, string[]>()
		{
			{"GOLD", new string[] {"골드", "Gold"}},
			{"GEM", new string[] {"젬", "Gem"}},
			{"ENCHANT_STONE", new string[] {"강화석", "Enchant Stone"}},
			{"MISSILE", new string[] {"미사일", "Missile"}},
			{"EVO_POTION", new string[] {"진화 물약", "Evolution Potion"}},
			{"DIGEST_POTION", new string[] {"소화제", "Digest Potion"}},
			{"COUNT", new string[] {"Count", "Count"}}
		};
		
		
		public static void Init()
		{
			// Korean system language uses column 0, and any other language uses English.
			currentLang = Application.systemLanguage == SystemLanguage.Korean? KO : EN;
		}
		
		public static string Get(string key)
		{
			// Unknown keys return NOT_FOUND(key), so missing entries show on screen.
			var ret = string.Format("NOT_FOUND({0})", key);
			
			if(langTable.ContainsKey(key))
			{
				// The index comes from currentLang, which is 0 until Init sets it.
				ret = langTable[key][currentLang];
			}
			
			return ret;
		}
	}
}
