/*
 * Maps English UI strings to Korean for display. Init fills the shared static dict, keyed by the
 * exact English text; each value array holds the Korean at index 0 and a second entry that Text
 * never reads. Text(string) returns its argument unchanged unless DataManager.Instance.language is
 * Korean. It also returns it unchanged, after logging, when the key is missing.
 * Text(DictStringType) skips the table and picks one of two hard-coded format strings per enum
 * case, so those strings work even before Init runs. Strings with {0}-style placeholders come back
 * unformatted for the caller to fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class Locale
{
	/// <summary>
	/// Every caller shares this table, and only Init fills it. The default comparer is
	/// case-sensitive, so a caller's string must equal a key character for character, including
	/// spacing, punctuation and any \r\n.
	/// </summary>
	public static Dictionary<string, string[]> dict = new Dictionary<string, string[]>();

	/// <summary>
	/// Init must run before any lookup, or Text(string) finds nothing and returns the English.
	/// Dictionary.Add throws on a duplicate key, so any repeated key in this list throws
	/// ArgumentException; a second call (a retried start) fills the table anew.
	/// </summary>
	public static void Init()
	{
		// Once the table is emptied, the Adds below start from nothing, so any duplicate that
		// throws must be one within this list itself.
		dict.Clear();

		// Text returns translations[0] and never reads index 1, so only the first element of each
		// array changes what is displayed.
		dict.Add ("Duran", new string[] {"듀란", "" });
		dict.Add ("Klein", new string[] {"클레인", "" });
		dict.Add ("Kaishu", new string[] {"카이슈", "" });
		dict.Add ("Margar", new string[] {"마르가르", "" });
		dict.Add ("Leucine", new string[] {"루신", "" });
		dict.Add ("Eascal", new string[] {"애스칼", "" });
		dict.Add ("Jaycle", new string[] {"제이클", "" });
		dict.Add ("Martin", new string[] {"마르틴", "" });
		dict.Add ("Kai", new string[] {"카이", "" });
		dict.Add ("Crobie", new string[] {"크로비", "" });
		dict.Add ("Case", new string[] {"케이스", "" });
		dict.Add ("Terrsmith", new string[] {"테르스미스", "" });
		dict.Add ("Torenc", new string[] {"토렌크", "" });
		dict.Add ("Barrtom", new string[] {"바르톰", "" });
		dict.Add ("Telon", new string[] {"테론", "" });
		dict.Add ("Milen", new string[] {"미렌", "" });
		dict.Add ("Syuiki", new string[] {"슈이키", "" });
		dict.Add ("Rara", new string[] {"라라", "" });
		dict.Add ("Liseulei", new string[] {"리스레이", "" });
		dict.Add ("Christine", new string[] {"크리스틴", "" });

		dict.Add ("Warrior", new string[] { "전사", "" });
		dict.Add ("Mage", new string[] { "마법사", "" });
		dict.Add ("Archer", new string[] { "궁수", "" });
		dict.Add ("Dealer", new string[] { "딜러", "" });
		dict.Add ("Healer", new string[] { "힐러", "" });
		dict.Add ("Tanker", new string[] { "탱커", "" });
		dict.Add ("Buffer", new string[] {"버퍼", "" });

		// SkillDataInfo.UpdateSkillDetailInfo passes these skill-name keys to Text. Renaming one
		// here without changing it there makes that skill's title fall back to English and logs a
		// miss.
		dict.Add ("Sword Strike", new string[] { "난타", "" });
		dict.Add ("Lightning", new string[] { "뇌격", "" });
		dict.Add ("Smash", new string[] { "영웅의 일격", "" });
		dict.Add ("Ground Impact", new string[] { "지면 강타", "" });
		dict.Add ("Provocation", new string[] { "광역 도발", "" });
		dict.Add ("Team Heal", new string[] { "광역 힐", "" });

		dict.Add ("Fireball", new string[] { "화염구", "" });
		dict.Add ("Blackhole", new string[] { "블랙홀", "" });
		dict.Add ("Lightning Ball", new string[] { "라이트닝 볼", "" });
		dict.Add ("Starfall", new string[] { "섬광", "" });
		dict.Add ("Corpse Explosion", new string[] { "시체 폭발", "" });
		dict.Add ("Blind", new string[] { "블라인드", "" });

		dict.Add ("Magical Arrow", new string[] { "신비한 화살", "" });
		dict.Add ("Holy Defense", new string[] { "황금 방패", "" });
		dict.Add ("Divine Shield", new string[] { "빛의 보호막", "" });

		dict.Add ("Multishot", new string[] { "멀티샷", "" });
		dict.Add ("Burning Arrow", new string[] { "불화살", "" });
		dict.Add ("Explosion Arrow", new string[] { "폭발 화살", "" });
		dict.Add ("Critical Buff", new string[] { "크리티컬 버프", "" });

		// SkillDataInfo joins Cool Time, Sec and the stat words below into label text, so each
		// piece is translated separately and glued together with fixed ': ' and ' +' separators.
		dict.Add ("Cool Time", new string[] { "쿨타임", "" });
		// Sec and the single-letter s further down map to the same Korean value; values may repeat
		// freely, and only keys must be unique.
		dict.Add ("Sec", new string[] { "초", "" });
		dict.Add ("Buff", new string[] {"버프", ""});
		dict.Add ("Debuff", new string[] {"디버프", ""});

		dict.Add ("Damage", new string[] {"데미지", ""});
		dict.Add ("Defence", new string[] {"방어력", ""});
		dict.Add ("Heal", new string[] {"힐량", ""});
		dict.Add ("Divine", new string[] {"무적", ""});

		dict.Add ("Attack", new string[] {"공격력", ""});
		dict.Add ("Spell Power", new string[] {"주문력", ""});
		dict.Add ("Team Critical", new string[] {"아군 크리티컬", ""});
		dict.Add ("Duration", new string[] {"지속시간", ""});
		dict.Add ("Team Damage Decrease", new string[] {"팀 데미지 감소", ""});


		dict.Add ("Team", new string[] {"팀관리", ""});
		dict.Add ("Add", new string[] {"추가", ""});
		dict.Add ("Assign Unit", new string[] {"유닛 배치", ""});
		dict.Add ("Unassign Unit", new string[] {"유닛 배치 해제", ""});
		dict.Add ("Power", new string[] {"총 전투력", ""});
		dict.Add ("Bonus Power", new string[] {"보너스 전투력", ""});
		dict.Add ("Hire", new string[] {"고용", ""});

		dict.Add ("HP Regen", new string[] {"체력회복", ""});
		dict.Add ("Attack Speed", new string[] {"공격속도", ""});
		dict.Add ("Skill CoolTime", new string[] {"스킬 쿨타임", ""});

		dict.Add ("Critical", new string[] {"크리티컬", ""});
		dict.Add ("Stamina", new string[] {"체력", ""});
		dict.Add ("Evade", new string[] {"회피율", ""});
		dict.Add ("Now", new string[] {"현재", ""});
		dict.Add ("Level", new string[] {"레벨", ""});
		dict.Add ("Upgrade", new string[] {"업그레이드", ""});

		dict.Add ("Stat", new string[] {"스텟", ""});
		dict.Add ("Skill", new string[] {"스킬", ""});
		dict.Add ("PvP", new string[] {"PvP", ""});
		// This key contains a CRLF, so only a caller passing the same \r\n sequence gets the
		// Korean; a label using just \n would miss and show the English.
		dict.Add ("Free\r\nCharge", new string[] {"무료충전", ""});
		dict.Add ("Store", new string[] {"상점", ""});

		dict.Add ("Learn", new string[] {"배우기", ""});
		dict.Add ("Show Roulette", new string[] {"룰렛 열기", ""});
		dict.Add ("You can get the daily reward.", new string[] {"출석 보상으로 룰렛을 돌리고 보석을 받으세요^^", ""});
		dict.Add ("Spin!", new string[] {"돌리기!", ""});
		dict.Add ("Get Jewel:", new string[] {"보석 받기:", ""});
		dict.Add ("Reward", new string[] {"승리 보상", ""});
		dict.Add ("Search", new string[] {"상대 찾기", ""});
		dict.Add ("Searching..", new string[] {"찾는 중..", ""});

		// Each amount key is matched as a whole string, so the digit formatting is part of the
		// key: Jewel 1000 would not match Jewel 1,000.
		dict.Add ("Jewel 100", new string[] {"보석 100개", ""});
		dict.Add ("Jewel 1,000", new string[] {"보석 1000개", ""});
		dict.Add ("Jewel 3,000", new string[] {"보석 3000개", ""});
		dict.Add ("Jewel 5,000", new string[] {"보석 5000개", ""});
		dict.Add ("Jewel 10,000", new string[] {"보석 10000개", ""});
		dict.Add ("Jewel 15,000", new string[] {"보석 15000개", ""});
		dict.Add ("Jewel 20,000", new string[] {"보석 20000개", ""});
		dict.Add ("1,000 Gold", new string[] {"1,000 골드", ""});
		dict.Add ("10,000 Gold", new string[] {"10,000 골드", ""});
		dict.Add ("Heart 1", new string[] {"하트 1개", ""});

		dict.Add ("Bonus: +10", new string[] {"+10개", ""});
		dict.Add ("Bonus: +50", new string[] {"+50개", ""});
		dict.Add ("Bonus: +300", new string[] {"+300개", ""});
		dict.Add ("Bonus: +1,000", new string[] {"+1,000개", ""});
		dict.Add ("Bonus: +3,000", new string[] {"+3,000개", ""});
		dict.Add ("Bonus: +6,000", new string[] {"+6,000개", ""});
		dict.Add ("Bonus: +10,000", new string[] {"+10,000개", ""});
		// Price keys map one displayed price string to another; the code does no currency
		// conversion, so a new price needs its own entry.
		dict.Add ("0.99$", new string[] {"1,000원", ""});
		dict.Add ("8.42$", new string[] {"9,800원", ""});
		dict.Add ("25.61$", new string[] {"29,800원", ""});
		dict.Add ("42.80$", new string[] {"49,800원", ""});
		dict.Add ("85.78$", new string[] {"99,800원", ""});
		dict.Add ("128.75$", new string[] {"149,800원", ""});
		dict.Add ("171.73$", new string[] {"199,800원", ""});

		dict.Add ("Ranking", new string[] {"랭킹", ""});
		dict.Add ("View", new string[] {"보기", ""});
		dict.Add ("Achievement", new string[] {"업적", ""});

		dict.Add ("Music", new string[] {"음악", ""});
		dict.Add ("Sound", new string[] {"효과음", ""});
		dict.Add ("On", new string[] {"켜기", ""});
		dict.Add ("Off", new string[] {"끄기", ""});

		dict.Add ("Write Review", new string[] {"평가 남기기",""});
		dict.Add ("Review", new string[] {"평가",""});
		dict.Add ("If you review", new string[] {"* 평가를 남기시면 보석 100개를 지급해드려요^^",""});

		dict.Add ("Google Play Login", new string[] {"Google Play 계정 로그인",""});
		dict.Add ("Connected", new string[] {"연결됨",""});
		dict.Add ("Login", new string[] {"로그인",""});
		dict.Add ("Restart", new string[] {"다시 시작",""});

		// The Korean value drops the line break that the English key has, so the two languages lay
		// this message out differently.
		dict.Add ("Unfortunately you are annihilated.\r\nWhat do you want to do?", new string[] {"안타깝게도 전멸했습니다. 어떻게 할까요?", ""});
		dict.Add ("Start again from the first stage", new string[] {"첫 스테이지부터 다시 시작",""});
		dict.Add ("Do you want to buy the slot?", new string[] { "슬롯을 구입할까요?", "" });
		dict.Add ("Do you want to buy the character?", new string[] { "캐릭터를 구입할까요?", "" });
		dict.Add ("Do you want to upgrade the skill?", new string[] { "스킬을 업그레이드 할까요?", "" });

		dict.Add ("You have not enough jewel.\r\nDo you want to get more?", new string[] { "보석이 부족합니다. 더 구매할까요?", "" });
		dict.Add ("Enter Shop", new string[] { "상점으로 이동", "" });
		dict.Add ("Confirm", new string[] { "확인", "" });
		dict.Add ("Quit", new string[] { "종료", "" });
		dict.Add ("Do you want to quit?", new string[] { "정말로 종료할까요?", "" });

		dict.Add ("Not enough jewel.", new string[] { "보석이 부족해요.", "" });
		dict.Add ("Change formation", new string[] { "유닛 배치 변경", "" });

		dict.Add ("We couldn't find a suitable opponent.", new string[] { "적당한 상대를 찾지 못했어요.", "" });
		dict.Add ("You should assign on the slot at least one more unit.", new string[] { "슬롯에 하나 이상의 유닛을 배치해야합니다.", "" });

		// These two keys differ only in the required count, and each needs its own entry because
		// lookup matches exact text.
		dict.Add ("The fewer units placed in the unit slot.\r\n* Require 4 or more units.", new string[] { "유닛 슬롯에 배치된 유닛이 적어요.\r\n* 최소 필요 유닛 수: 4", "" });
		dict.Add ("The fewer units placed in the unit slot.\r\n* Require 6 or more units.", new string[] { "유닛 슬롯에 배치된 유닛이 적어요.\r\n* 최소 필요 유닛 수: 6", "" });

		dict.Add ("Stage Clear Reward", new string[] { "스테이지 클리어 보너스", "" });
		dict.Add ("Unit Stat", new string[] { "유닛 스탯", "" });

		// Single-letter keys are ordinary entries: Text("s") and Text("Sec") return the same
		// Korean value.
		dict.Add ("m", new string[] { "분", "" });
		dict.Add ("s", new string[] { "초", "" });

		dict.Add ("Not enough battle power.", new string[] { "전투력 20 이상부터 참여 가능해요.", "" });

		dict.Add ("Do you want to assign?", new string[] { "배치된 유닛을 교체 할까요?\r\n교체 시 유닛 배치 창을 닫으면\r\n이전 스테이지 부터 다시 시작합니다.", "" });
		dict.Add ("Do you want to unassign?", new string[] { "배치된 유닛을 슬롯에서 해제할까요?\r\n슬롯에서 해제하고, 유닛 배치 창을 닫으면\r\n이전 스테이지 부터 다시 시작합니다.", "" });

		dict.Add ("Show AD", new string[] { "광고보기", "" });
		dict.Add ("Get Jewel", new string[] { "보석 받기", "" });
		dict.Add ("Get Gold", new string[] { "골드 받기", "" });
		dict.Add ("You will get the 30 jewels when see the advertisement.", new string[] { "광고를 보시면 보석 30개를 지급해드려요.", "" });
		dict.Add ("You will get the 300 golds when see the advertisement.", new string[] { "광고를 보시면 300골드를 지급해드려요.", "" });

		dict.Add ("Daily Quest", new string[] { "일일 퀘스트", "" });
		dict.Add ("Kill", new string[] { "적 처치", "" });
		// The {0} placeholder survives translation, so callers must format after calling Text; the
		// Korean version also adds its own line break.
		dict.Add ("If you complete a quest, you can get the {0} jewels.", new string[] { "퀘스트를 완료하면 보석 {0}개를\r\n받을 수 있어요.", "" });
	}

	/// <summary>
	/// For every non-Korean language, returns s at once without touching dict, so outside Korean
	/// there is no lookup and no miss is logged. Example: with Korean, Text("Hire") returns 고용;
	/// with English it returns Hire; with Korean and an unknown key Zzz it logs null:Zzz and
	/// returns Zzz.
	/// </summary>
	public static string Text(string s)
	{
		if(DataManager.Instance.language != SystemLanguage.Korean)
			return s;
		
		string[] translations;
		// The bool result is ignored. On a missing key TryGetValue sets translations to null, and the
		// null check below handles that case.
		dict.TryGetValue (s, out translations);

		if (translations == null)
		{
			// Every miss is logged with a null: prefix so untranslated keys show up in the
			// console; the English key is then returned for display.
			Debug.Log ("null:" + s);
			return s;
		}
		
		if (DataManager.Instance.language == SystemLanguage.Korean)
			return translations [0];
		else
			return s;
	}

	/// <summary>
	/// Returns a format string whose placeholders the caller fills. Example: PvPInfo formatted with
	/// 12, 8, 60 and 1234 gives Record: 12/8 Win Rate: 60% Team Power: 1,234 in English under a
	/// culture that groups digits with commas ({3:n0} adds the separators). Any enum value without
	/// a case returns string.Empty.
	/// </summary>
	public static string Text(DictStringType st)
	{
		string select = string.Empty;

		switch(st)
		{
		case DictStringType.PvPInfo:
			// Each case tests the language itself instead of going through dict, so these strings
			// need no Init and any non-Korean language gets the English.
			if(DataManager.Instance.language == SystemLanguage.Korean)
				select = "전적: {0}승 {1}패    승률: {2}%    팀 전투력: {3:n0}";
			else
				select = "Record: {0}/{1}    Win Rate: {2}%    Team Power: {3:n0}";
			break;

		case DictStringType.Restart:
			if(DataManager.Instance.language == SystemLanguage.Korean)
				select = "{0} 스테이지부터 다시 시작";
			else
				select = "Start again from the {0}th stage";
			break;

		case DictStringType.BuyNotEnoughGold:
			if(DataManager.Instance.language == SystemLanguage.Korean)
				select = "부족한 {0}골드를 구입할까요?";
			else
				select = "Do you want to buy {0} gold?";
			break;
		case DictStringType.BuyNotEnoughHeart:
			if(DataManager.Instance.language == SystemLanguage.Korean)
				select = "부족한 {0}하트를 구입할까요?";
			else
				select = "Do you want to buy {0} heart?";
			break;

		// The English branch has no {0}, so a count passed in appears in the Korean text but is
		// dropped from the English.
		case DictStringType.DailyReward:
			if(DataManager.Instance.language == SystemLanguage.Korean)
				select = "하루에 한 번 출석하시면\r\n보석 {0}개를 드립니다.^^";
			else
				select = "You can get the daily reward.";
			break;

		// The Korean string puts {0} first and the English puts it last; each takes exactly one
		// argument.
		case DictStringType.PvPDelay:
			if(DataManager.Instance.language == SystemLanguage.Korean)
				select = "{0} 후에 PvP가 가능합니다.";
			else
				select = "You can PvP after {0}.";
			break;
		}
		return select;
	}
}
