using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser.Dota
{
	/// <summary>
	/// Instances carry no fields of their own, so any number of them behave identically. All state
	/// lives in the static tables, which exist before any override can run.
	/// </summary>
	internal sealed class DotaItemHandler : ItemHandler
	{
		/// <summary>
		/// Item ids exist only to seed typeMapping. Lookups go through typeMapping, not this list.
		/// </summary>
		private static readonly List<string> items;
		/// <summary>
		/// Rows keep the order written in the static constructor, and that is the only order
		/// GetHeroesByAbility and GetAbilitiesByHero know. Several rows repeat another row's
		/// ability list under a different hero id, as the four rows H00E, H00F, H00G and Hlgr and
		/// the three rows N013 to N015 do, so a search by ability returns every copy.
		/// </summary>
		private static readonly DotaHeroSkill[] heroSkills;
		/// <summary>
		/// This is the single source for GetItemType. Keys are unique and are compared ordinally by
		/// the default string comparer.
		/// </summary>
		private static readonly SortedList<string, ItemType> typeMapping;

		/// <summary>
		/// Unknown ids yield ItemType.None instead of throwing, so ids that appear in a replay but
		/// not in these tables are tolerated. A null id still throws ArgumentNullException from the
		/// SortedList indexer, and it is not caught here.
		/// </summary>
		protected override ItemType GetItemType(string id)
		{
			// A hit returns straight from the indexer. A miss raises KeyNotFoundException inside
			// the indexer, and the handler below turns it into ItemType.None, so callers never see
			// that exception.
			try
			{
				// Keys are kept sorted, so the indexer finds an id by binary search. Traced
				// results: "rde4" is in the items list and gives ItemType.Item, "Hlgr" is a row id
				// and gives ItemType.Hero, and "A0PL", listed in the E01P and Ewar rows, gives
				// ItemType.HeroAbility.
				return typeMapping[id];
			}
			catch (KeyNotFoundException)
			{
				// Ids that only GetItemName knows land here too. "A0LG" has a display name but is
				// in neither the items list nor any hero row, so its type is None. The same holds
				// for merge targets such as "A02F" and "A09F", which no row lists.
				return ItemType.None;
			}
		}

		/// <summary>
		/// Scans every hero row, so the cost grows with the size of the table. A shared id returns
		/// many heroes: "Aamk" matches nearly every row, and "A03G" returns H00E, H00F, H00G and
		/// Hlgr in table order.
		/// </summary>
		protected override string[] GetHeroesByAbility(string abilityId)
		{
			// Results keep row order, and a hero is added once for every time its row lists the
			// id; nothing removes duplicates. For "A0PL" the scan passes E01P first and Ewar
			// later, giving { "E01P", "Ewar" }.
			List<string> heroes = new List<string>();
			// The scan does not apply GetItemIdToMerge, so it must be given the id as it appears
			// in the rows. "A0K9", "A0PL" and "A0RW" each find heroes (HC92, E01P with Ewar, and
			// U00A), but their merged id "A09F" matches no row and returns an empty array.
			foreach (DotaHeroSkill hs in heroSkills)
			{
				// A null abilityId compares unequal to every stored id, so it yields an empty
				// array rather than an exception.
				foreach (string skill in hs.Skills)
				{
					// Uses ordinal string equality, so ids are case-sensitive. "aamk" matches
					// nothing.
					if (skill == abilityId)
						heroes.Add(hs.Id);
				}
			}
			// When no hero lists the ability, this returns an empty array, never null.
			return heroes.ToArray();
		}

		/// <summary>
		/// Returns the first row whose id matches. Hero ids are unique in typeMapping, otherwise
		/// the static constructor would have thrown, so at most one row can match.
		/// </summary>
		protected override string[] GetAbilitiesByHero(string heroId)
		{
			// The row's own Skills array is returned, not a copy, so the caller receives the same
			// array the static table holds and must treat it as read-only. "Hpal" gives { "AHhb",
			// "AHds", "AHre", "AHad" }, and "Eevm" gives the one-element { "A0MV" }.
			foreach (DotaHeroSkill hs in heroSkills)
			{
				// Hero ids are compared exactly, with case. The ids from GetHeroesByAbility are
				// row ids, so passing one of them back here returns that row's full list. A null
				// heroId matches no row and falls through to the empty array.
				if (hs.Id == heroId)
					return hs.Skills;
			}

			// An unknown hero yields a fresh empty array, never null.
			return new string[0];
		}

		/// <summary>
		/// Maps hero, ability and item ids to display names. Several ids may share one name, for
		/// example "Hpal", "Hhkl", "Harf" and "Hpb1" all map to the same name, so names cannot be
		/// used as keys.
		/// </summary>
		public override string GetItemName(string itemId)
		{
			// The switch matches ids exactly and with case, so "RDE4" or "aamk" get no name and
			// come back unchanged. A null itemId matches no case either and is returned as null by
			// the fallback below.
			switch (itemId)
			{
				// This first group holds hero ids. The leading letter of an id decides nothing
				// anywhere in this class: GetItemType takes the type from typeMapping alone, and
				// the ability "S008" further down is typed as a hero ability.
				case "E002": return "复仇电魂";
				case "E004": return "骷髅射手";
				case "E005": return "月之骑士";
				case "E00P": return "双头龙";
				case "E01A": return "巫医";
				case "E01B": return "幽鬼";
				case "E01C": return "术士";
				case "E01P": return "幻影刺客";
				case "E01Y": return "圣堂刺客";
				case "EC45": return "虚空假面";
				case "EC57": return "剧毒术士";
				case "EC77": return "冥界亚龙";
				case "Edem": return "敌法师";
				case "Edmm": return "恶魔猎手";
				case "Eevi": return "灵魂守卫";
				// Eevi and Eevm share a name. The Eevm row lists only "A0MV", which the earlier
				// Eevi row also lists, so the static constructor types Eevm as a Hero but adds no
				// new ability from its row.
				case "Eevm": return "灵魂守卫";
				case "Ekee": return "受折磨的灵魂";
				case "Emns": return "先知";
				case "Emoo": return "魅惑魔女";
				case "Ewar": return "幻影长矛手";
				case "H000": return "半人马酋长";
				case "H001": return "流浪剑客";
				case "H004": return "秀逗魔导士";
				case "H008": return "钢背兽";
				case "H00A": return "圣骑士";
				case "H00D": return "兽王";
				// H00E, H00F, H00G and Hlgr share this name and also share one ability list, so
				// GetHeroesByAbility reports all four for any id in it. A caller that counts
				// heroes by name has to collapse them itself.
				case "H00E": return "龙骑士";
				case "H00F": return "龙骑士";
				case "H00G": return "龙骑士";
				case "H00H": return "遗忘法师";
				// H00I and H00J share a name and an identical ability list, the same pattern as
				// the four rows above.
				case "H00I": return "地卜师";
				case "H00J": return "地卜师";
				case "H00K": return "哥布林工程师";
				case "H00N": return "黑暗贤者";
				case "H00Q": return "神灵武士";
				case "H00R": return "不朽尸王";
				case "H00S": return "风暴之灵";
				case "H00V": return "蛇发女妖";
				case "Hamg": return "树精卫士";
				case "Harf": return "全能骑士";
				case "Hblm": return "光之守卫";
				case "HC49": return "娜迦海妖";
				case "HC92": return "隐形刺客";
				// Hhkl, Hpal, Hpb1 and Harf share this name, but only the first three share the
				// list { "AHhb", "AHds", "AHre", "AHad" }. The Harf row lists other ids, so a name
				// lookup and an ability lookup group these heroes differently.
				case "Hhkl": return "全能骑士";
				case "Hjai": return "水晶室女";
				case "Hlgr": return "龙骑士";
				case "Hmbr": return "众神之王";
				case "Hmkg": return "食人魔魔法师";
				case "Hpal": return "全能骑士";
				case "Hpb1": return "全能骑士";
				case "Huth": return "熊战士";
				case "Hvsh": return "血魔";
				case "Hvwd": return "复仇之魂";
				case "N00R": return "深渊领主";
				// N013, N014, N015 and N01O share this name. The first three have identical rows,
				// while N01O lists "A0AA" together with "A0AB" to "A0AE", which GetItemIdToMerge
				// folds onto "A0AA".
				case "N013": return "德鲁伊";
				case "N014": return "德鲁伊";
				case "N015": return "德鲁伊";
				case "N016": return "巨魔战将";
				case "N017": return "巨魔战将";
				case "N01A": return "沉默术士";
				// N01H, N01I, N01J and N01T have identical rows. Nal3 and Nalc share the same name
				// but have a second list. "ANcr" is in both lists, so GetHeroesByAbility("ANcr")
				// returns N01H, N01I, N01J, N01T, Nal3 and Nalc in that row order.
				case "N01H": return "炼金术士";
				case "N01I": return "炼金术士";
				case "N01J": return "炼金术士";
				case "N01O": return "德鲁伊";
				case "N01T": return "炼金术士";
				case "N01V": return "月之女祭司";
				case "N01W": return "暗影牧师";
				case "N02B": return "巨魔战将";
				case "Naka": return "赏金猎人";
				case "Nal3": return "炼金术士";
				case "Nalc": return "炼金术士";
				case "Nbbc": return "剑圣";
				case "Nbrn": return "黑暗游侠";
				case "NC00": return "骷髅王";
				case "Nfir": return "影魔";
				case "Npbm": return "熊猫酒仙";
				// Nrob and Ntin share this name. The Nrob row lists "ANc1" to "ANc3" with "ANcs",
				// and "ANs1" to "ANs3" with "ANsy". GetItemIdToMerge folds these onto "ANc1" and
				// "ANsy", so a merged count for this hero has two entries where the raw ids number
				// eight.
				case "Nrob": return "地精修补匠";
				case "Ntin": return "地精修补匠";
				case "O00J": return "裂魂人";
				case "O00P": return "变体精灵";
				case "Obla": return "剑圣";
				case "Ofar": return "潮汐猎人";
				// Ewar and Ogrh share this name but have different ability lists. The Ewar list is
				// the E01P list with "AEsh" in place of "A0RB", and both of those ids merge to
				// "A0Q7".
				case "Ogrh": return "幻影长矛手";
				case "Opgh": return "斧王";
				case "Orkn": return "暗影萨满";
				case "Oshd": return "痛苦之源";
				case "Otch": return "撼地神牛";
				case "U000": return "地穴刺客";
				case "U006": return "育母蜘蛛";
				case "U007": return "食尸鬼";
				case "U008": return "狼人";
				case "U00A": return "混沌骑士";
				case "U00E": return "死灵法师";
				case "U00F": return "屠夫";
				case "U00K": return "沙王";
				case "U00P": return "黑暗耀灭者";
				// Uanb shares its name with N01W, but the two rows have different lists.
				case "Uanb": return "暗影牧师";
				case "Ubal": return "地穴编织者";
				case "UC01": return "痛苦女王";
				case "UC11": return "半人猛犸";
				case "UC18": return "恶魔巫师";
				case "UC42": return "末日使者";
				case "UC60": return "死灵飞龙";
				case "UC76": return "死亡先知";
				case "UC91": return "鱼人守卫";
				case "Ucrl": return "山岭巨人";
				case "Udea": return "地狱领主";
				case "Udre": return "暗夜魔王";
				case "Uktl": return "谜团";
				case "Ulic": return "巫妖";
				case "Usyl": return "矮人狙击手";

				// Ability ids start here. Equal names do not imply a merge: "A007", "A00F", "A011"
				// and "A01T" return the same name and all appear in the Hmkg row, yet
				// GetItemIdToMerge leaves each of them unchanged, so they are still counted
				// separately.
				case "A000": return "忍术";
				case "A001": return "极限速度";
				case "A004": return "投掷飞镖";
				case "A006": return "雷击";
				case "A007": return "引燃";
				case "A00C": return "Star Storm";
				case "A00E": return "致命一击";
				case "A00F": return "引燃";
				case "A00K": return "剑舞";
				case "A00L": return "双刃剑";
				case "A00N": return "邪恶执着";
				case "A00P": return "枷锁";
				case "A00S": return "马蹄践踏";
				case "A00T": return "观察者";
				case "A00V": return "反击";
				case "A00X": return "灵魂之矛";
				case "A00Y": return "连环闪电";
				case "A010": return "叉形闪电";
				case "A011": return "引燃";
				case "A012": return "散弹";
				case "A019": return "烟雾";
				case "A01B": return "自然之助";
				case "A01D": return "霜冻新星";
				case "A01E": return "毒刺";
				case "A01F": return "龙破斩";
				case "A01G": return "沙尘暴";
				case "A01I": return "火焰风暴";
				case "A01K": return "巨力挥舞";
				case "A01M": return "坚韧光环";
				case "A01N": return "竭心光环";
				case "A01O": return "传送";
				case "A01T": return "引燃";
				case "A01U": return "活体护甲";
				case "A01V": return "森林之眼";
				case "A01W": return "鱼人碎击";
				case "A01X": return "静电场";
				case "A01Z": return "大自然的掩护";
				case "A020": return "弧形闪电";
				case "A022": return "法力燃烧";
				case "A024": return "巨力挥击";
				case "A025": return "疾风步";
				case "A026": return "霜冻之箭";
				case "A027": return "光之箭";
				case "A029": return "强击光环";
				case "A02A": return "魔法箭";
				case "A02C": return "巫术精研";
				case "A02E": return "战争净化";
				case "A02F": return "圣光";
				case "A02G": return "嗥叫";
				case "A02H": return "虚空";
				case "A02J": return "穿刺";
				case "A02K": return "法力燃烧";
				case "A02L": return "带刺外壳";
				case "A02M": return "食腐蝠群";
				case "A02N": return "法力汲取";
				case "A02S": return "震荡波";
				case "A030": return "扫射";
				case "A035": return "恶魔赦令";
				case "A036": return "遥控炸弹";
				case "A037": return "授予力量";
				case "A03D": return "召狼";
				case "A03E": return "野性之心";
				case "A03F": return "火焰气息";
				case "A03H": return "法力燃烧";
				case "A03I": return "闪烁";
				case "A03N": return "致命一击";
				case "A03P": return "模糊";
				case "A03S": return "爆头";
				case "A03U": return "瞄准";
				case "A03X": return "极寒领域";
				case "A03Y": return "震撼大地";
				case "A040": return "变形";
				case "A041": return "月刃";
				case "A042": return "月光";
				case "A044": return "锚击";
				case "A045": return "命令光环";
				case "A046": return "巨浪";
				case "A047": return "治疗守卫";
				case "A048": return "变形";
				case "A049": return "激光";
				case "A04A": return "痛苦尖叫";
				case "A04C": return "Frostbite";
				case "A04E": return "海妖外壳";
				case "A04G": return "暗影波";
				case "A04L": return "灵魂汲取";
				case "A04V": return "虚弱";
				case "A04W": return "火焰爆轰";
				case "A04X": return "蚀脑";
				case "A04Y": return "噩梦";
				case "A04Z": return "噩梦";
				case "A052": return "法术护盾";
				case "A053": return "邪恶祭祀";
				case "A055": return "混乱之箭";
				case "A057": return "剧毒新星";
				case "A058": return "Healing Ward Aura";
				case "A059": return "超强力量";
				case "A05C": return "冲刺";
				case "A05D": return "狂热";
				case "A05E": return "热导飞弹";
				case "A05F": return "机器人的进军";
				case "A05G": return "剑刃风暴";
				case "A05H": return "暗影波";
				case "A05I": return "暗影波";
				case "A05J": return "埋布地雷";
				case "A05V": return "死亡脉冲";
				case "A05W": return "死亡脉冲";
				case "A05X": return "Ostracize";
				case "A05Y": return "吞噬";
				case "A060": return "施虐之心";
				case "A062": return "月之祝福";
				case "A063": return "镜像";
				case "A064": return "散弹";
				case "A069": return "神圣劝化";
				case "A06A": return "退化光环";
				case "A06B": return "自杀攻击";
				case "A06D": return "堆积腐肉";
				case "A06H": return "麻痹陷阱";
				case "A06I": return "肉钩";
				case "A06J": return "Waveform Old";
				case "A06K": return "腐烂";
				case "A06M": return "雷霆一击";
				case "A06N": return "食腐蝠群";
				case "A06O": return "掘地穿刺";
				case "A06P": return "剧变";
				case "A06Q": return "发芽";
				case "A06U": return "Entrench";
				case "A06V": return "闪电风暴";
				case "A06W": return "撕裂大地";
				case "A06Y": return "狂热";
				case "A071": return "盛宴";
				case "A072": return "食腐蝠群";
				case "A074": return "食腐蝠群";
				case "A075": return "穿刺";
				case "A076": return "剧毒新星";
				case "A078": return "食腐蝠群";
				case "A07A": return "风行步";
				case "A07B": return "毁灭阴影";
				case "A07F": return "霜冻新星";
				case "A07H": return "沉默";
				case "A07I": return "沉默";
				case "A07J": return "沉默";
				case "A07M": return "沉默";
				case "A07N": return "Chakra魔法";
				case "A07P": return "Perdition";
				case "A07Y": return "法力流失";
				case "A081": return "时间锁定";
				case "A082": return "代替";
				case "A083": return "嗜血术";
				case "A084": return "毁灭阴影";
				case "A085": return "冲击波";
				case "A086": return "夜晚中的狩猎者";
				case "A089": return "火焰爆轰";
				case "A08A": return "火焰爆轰";
				case "A08D": return "火焰爆轰";
				case "A08E": return "伤残恐惧";
				case "A08F": return "嗜血术";
				case "A08G": return "嗜血术";
				case "A08I": return "嗜血术";
				case "A08J": return "Crushing Wave old";
				case "A08M": return "Tornado Barrier";
				case "A08N": return "洗礼";
				case "A08O": return "Ostracize";
				case "A08Q": return "魔法镜像";
				case "A08R": return "霜冻护甲";
				case "A08T": return "Mana Flare";
				case "A08V": return "驱逐";
				case "A08W": return "无名之死";
				case "A08X": return "黄泉颤抖";
				case "A091": return "霜冻新星";
				case "A094": return "死亡";
				case "A09C": return "黄泉颤抖";
				case "A09D": return "幽冥守卫";
				case "A09E": return "重击";
				case "A09F": return "闪烁突袭";
				case "A09K": return "穿刺";
				case "A09N": return "龙族血统";
				case "A09V": return "毒性攻击";
				case "A0A5": return "召唤熊灵";
				case "A0A8": return "协同";
				case "A0AA": return "狂猛";
				case "A0AB": return "狂猛";
				case "A0AC": return "狂猛";
				case "A0AD": return "狂猛";
				case "A0AE": return "狂猛";
				case "A0AP": return "恐怖";
				case "A0AR": return "神龙摆尾";
				case "A0AS": return "暗言术";
				case "A0AU": return "Bleed";
				case "A0B0": return "不可侵犯";
				case "A0B1": return "午夜凋零";
				case "A0B2": return "午夜凋零";
				case "A0B3": return "憎恶";
				case "A0B7": return "转化";
				case "A0BA": return "诱捕";
				case "A0BC": return "致盲";
				case "A0BD": return "狂热光环";
				case "A0BE": return "狂战士之怒";
				case "A0BF": return "Web Bonus";
				case "A0BG": return "织网";
				case "A0BH": return "寄生蜘蛛";
				case "A0BI": return "Conversion effect, Earth, And Fire";
				case "A0BK": return "麻痹之咬";
				case "A0BQ": return "机器人的进军";
				case "A0BR": return "支配死灵";
				case "A0BU": return "崎岖外表";
				case "A0BV": return "崎岖伤害";
				case "A0BW": return "山崩";
				case "A0BZ": return "投掷";
				case "A0C4": return "灵魂超度";
				case "A0C5": return "战斗饥渴";
				case "A0C6": return "反击螺旋";
				case "A0C7": return "狂战士的怒吼";
				case "A0C9": return "缩地";
				case "A0CA": return "缩地";
				case "A0CE": return "衰老";
				case "A0CF": return "幽冥守卫";
				case "A0CG": return "连击";
				case "A0CL": return "龙族血统";
				case "A0CZ": return "回到过去";
				case "A0D1": return "灵魂之矛";
				case "A0D2": return "Roulette";
				case "A0D6": return "Lucky Stars";
				case "A0D7": return "神出鬼没";
				case "A0D8": return "Ante Up";
				case "A0DA": return "灵魂之矛";
				case "A0DB": return "并列";
				case "A0DI": return "余震";
				case "A0DJ": return "余震";
				case "A0DK": return "沟壑";
				case "A0DL": return "强化图腾";
				case "A0DM": return "回音击";
				case "A0DP": return "毁灭阴影";
				case "A0DQ": return "毁灭阴影";
				case "A0DU": return "Crushing Wave";
				case "A0DX": return "魅诱";
				case "A0DY": return "推进";
				case "A0DZ": return "背刺";
				case "A0E0": return "Grave Bind";
				case "A0E1": return "狂战士之怒";
				case "A0E5": return "Disentangle";
				case "A0E6": return "烟幕";
				case "A0E7": return "烟幕";
				case "A0E8": return "Bleed";
				case "A0E9": return "DiabolicEffect";
				case "A0EC": return "血之狂暴";
				case "A0ED": return "Wounding Spear";
				case "A0EE": return "割裂";
				case "A0EI": return "割裂";
				case "A0EP": return "法力泄漏";
				case "A0ES": return "神行太保";
				case "A0ET": return "Roar";
				case "A0EU": return "Stoneform";
				case "A0EY": return "毁灭阴影";
				case "A0EZ": return "毁灭阴影";
				case "A0F0": return "毁灭阴影";
				case "A0F1": return "掘地穿刺";
				case "A0F5": return "Naix Lifesteal NEW";
				case "A0F6": return "Unstable Power";
				case "A0F7": return "Watery Grasp";
				case "A0F8": return "SandKing Dust";
				case "A0F9": return "盛宴";
				case "A0FA": return "腐尸毒";
				case "A0FB": return "Unstable Intellect";
				case "A0FE": return "焦土";
				case "A0FF": return "Scorched earth effect";
				case "A0FG": return "Scorched earth health";
				case "A0FH": return "毁灭阴影";
				case "A0FM": return "变体攻击";
				case "A0FN": return "波浪形态";
				case "A0FU": return "魔王降临";
				case "A0FW": return "粘稠鼻液";
				case "A0FX": return "荒芜";
				case "A0G2": return "连环闪电";
				case "A0G5": return "巨力重击";
				case "A0G6": return "Adaptive Strike";
				// "A0G7" returns the same name as "A03F" but appears in no hero row and has no
				// merge case, so GetItemType gives None for it.
				case "A0G7": return "火焰气息";
				case "A0GE": return "charge 1";
				case "A0GF": return "charge 2";
				case "A0GG": return "charge 3";
				case "A0GH": return "charge 4";
				case "A0GI": return "暗影冲刺";
				case "A0GJ": return "暗影冲刺";
				case "A0GK": return "蚀脑";
				case "A0GL": return "剧毒新星";
				case "A0GP": return "刺针扫射";
				case "A0GS": return "暗影冲刺";
				case "A0H0": return "沙尘暴";
				case "A0H4": return "魔法镜像";
				case "A0HF": return "Carrion Beetles";
				case "A0HG": return "Requiem of Souls Effect";
				case "A0HM": return "沙尘暴";
				case "A0HO": return "沙尘暴";
				case "A0HW": return "幽鬼之刃";
				case "A0HY": return "幽鬼之刃";
				case "A0I2": return "幽鬼之刃";
				case "A0I3": return "死亡缠绕";
				case "A0I6": return "狂战士的怒吼";
				case "A0I7": return "憎恶";
				case "A0I8": return "嗜血渴望";
				case "A0IJ": return "Restless Dead";
				case "A0IL": return "酸性喷雾";
				case "A0IT": return "时间漫游";
				case "A0IV": return "时间漫游";
				case "A0IW": return "时间漫游";
				case "A0IZ": return "Point Target";
				case "A0J0": return "Time Travel";
				case "A0J4": return "酸性喷雾";
				case "A0J5": return "致命连接";
				case "A0J6": return "不稳定化合物";
				case "A0JB": return "风暴之锤";
				// "A0JC" is listed in the Hmbr row and merges to "A006", which no row lists. Both
				// ids return the same name, so the name stays the same across the merge.
				case "A0JC": return "雷击";
				case "A0JJ": return "重击";
				case "A0JP": return "腐蚀外表";
				case "A0JQ": return "盛宴";
				case "A0JY": return "Fan of Knives";
				case "A0K3": return "狂热光环";
				case "A0K9": return "闪烁突袭";
				case "A0KD": return "静默诅咒";
				case "A0KE": return "时间漫游";
				case "A0KF": return "时间漫游";
				case "A0KG": return "山崩";
				case "A0KH": return "大地之缚";
				case "A0KI": return "腐蚀外表";
				case "A0KK": return "信念";
				case "A0KL": return "Channel";
				case "A0KM": return "赎罪";
				case "A0KV": return "群星坠落";
				case "A0KW": return "变形";
				case "A0KX": return "变形";
				case "A0KY": return "法术护盾";
				case "A0L0": return "Zeal";
				case "A0L4": return "Mute";
				case "A0L6": return "激怒";
				case "A0L8": return "月神之箭";
				case "A0LA": return "时间漫游";
				case "A0LB": return "山崩";
				case "A0LD": return "山崩";
				case "A0LE": return "屠戮";
				case "A0LF": return "嗜血渴望";
				case "A0LG": return "Thirst speed buff";
				case "A0LJ": return "Summon Golem";
				case "A0LK": return "时间漫游";
				case "A0LL": return "山崩";
				case "A0LM": return "Dummy Model Loader";
				case "A0LN": return "跳跃";
				case "A0LO": return "跳跃";
				case "A0LR": return "最后遗言";
				case "A0LS": return "最后遗言";
				case "A0LV": return "忠诚考验";
				case "A0LX": return "Chen - Staff of Persv on Hero";
				case "A0LZ": return "智慧之刃";
				case "A0M0": return "沟壑";
				case "A0M3": return "刚毛后背";
				case "A0M9": return "鱼人碎击";
				case "A0MC": return "散失光环";
				case "A0MD": return "守墓人的斗篷";
				case "A0ME": return "闪烁";
				case "A0MF": return "无光之盾";
				case "A0MG": return "霜之哀伤";
				case "A0MH": return "Mark effect";
				case "A0MI": return "Mark of the Abyss";
				case "A0MJ": return "无光之盾";
				case "A0ML": return "暗影冲刺";
				case "A0MM": return "腐蚀外表";
				case "A0MN": return "妖术";
				case "A0MP": return "魔法护盾";
				case "A0MS": return "瘟疫守卫";
				case "A0MT": return "幽冥爆轰";
				case "A0MV": return "变身";
				case "A0MX": return "醉拳";
				case "A0MY": return "毒刺";
				case "A0N0": return "Take Flight";
				case "A0N5": return "静电场";
				case "A0N6": return "Phase";
				case "A0N7": return "地之突袭";
				case "A0N8": return "忽悠";
				case "A0NA": return "折射";
				case "A0NB": return "大地之缚";
				case "A0NE": return "妖术";
				case "A0NM": return "Paralyzing Cask";
				case "A0NO": return "诅咒";
				case "A0NQ": return "剧毒之触";
				case "A0NV": return "编织";
				case "A0NY": return "Beast Roar (Side Effect)";
				case "A0O0": return "兽之狂暴";
				case "A0O1": return "野性之斧";
				case "A0O3": return "地精的贪婪";
				case "A0O6": return "冰封路径";
				case "A0O7": return "冰火交加";
				case "A0O8": return "自动之火";
				case "A0O9": return "Ice Path Slow Aura";
				case "A0OB": return "Dual Breath Frost";
				case "A0OC": return "Dual Breath Fire";
				case "A0OD": return "Auto Fire Flame";
				case "A0OE": return "Macropyre Flame";
				case "A0OF": return "Ice Path Freeze";
				case "A0OG": return "精气光环";
				case "A0OI": return "秘法天球";
				case "A0OJ": return "星体禁锢";
				case "A0OO": return "野性呼唤";
				case "A0OR": return "暗影波";
				case "A0P6": return "沉默魔法";
				case "A0PL": return "闪烁突袭";
				case "A0Q7": return "暗影突袭";
				case "A0QB": return "沉默魔法";
				case "A0QE": return "真空";
				case "A0QG": return "等离子盾";
				case "A0QH": return "能量激增";
				case "A0QN": return "燃烧之矛";
				case "A0QO": return "活力激发";
				case "A0QP": return "活力激发";
				case "A0QQ": return "狂战士之血";
				case "A0QT": return "尸爆";
				case "A0QV": return "唤醒僵尸";
				case "A0QW": return "超载";
				case "A0QY": return "雷电之怒";
				case "A0R2": return "Fear";
				case "A0R5": return "灵魂撕裂";
				case "A0R6": return "法术障壁";
				case "A0R7": return "能量激增";
				case "A0RA": return "怨念之牢";
				case "A0RB": return "暗影突袭";
				case "A0RE": return "折射";
				case "A0RF": return "Refraction Damage Bonus";
				case "A0RG": return "Smoke Screen";
				case "A0RH": return "火焰风暴";
				case "A0RI": return "Cage";
				case "A0RL": return "隐匿";
				case "A0RO": return "灵能之刃";
				case "A0RV": return "隐匿";
				case "A0RW": return "闪烁突袭";
				case "A0RX": return "巫毒";
				case "A0RY": return "狂热";
				case "A0RZ": return "风暴之锤";
				case "A0S0": return "战斗饥渴";
				case "A0S1": return "战斗饥渴";
				case "Acdh": return "醉酒云雾";
				case "AEah": return "荆棘光环";
				case "AEar": return "强击光环";
				case "AEbl": return "闪烁";
				case "AEer": return "缠绕根须";
				case "AEev": return "闪避";
				case "AEfk": return "幽冥爆轰";
				case "AEfn": return "自然之力";
				case "AEim": return "献祭";
				case "AEmb": return "潜力燃烧";
				case "AEme": return "变身";
				case "AEsh": return "暗影突袭";
				case "AEvi": return "变身";
				case "AHab": return "辉煌光环";
				case "AHad": return "专注光环";
				case "AHbh": return "重击";
				case "AHbz": return "幽冥爆轰";
				case "AHds": return "神圣护盾";
				case "AHfa": return "灼热之箭";
				case "AHhb": return "圣光";
				case "AHre": return "重生";
				case "AHtb": return "风暴之锤";
				case "ANab": return "酸性炸弹";
				case "ANbl": return "闪烁";
				case "ANc1": return "导弹轰炸";
				case "ANc2": return "导弹轰炸";
				case "ANc3": return "导弹轰炸";
				case "ANcs": return "导弹轰炸";
				case "ANeg": return "工程升级";
				case "ANhs": return "医疗汽雾";
				case "ANht": return "恐怖嚎叫";
				case "ANic": return "怒意狂击";
				case "ANms": return "魔法盾";
				case "ANrg": return "机械地精";
				case "ANs1": return "口袋工场";
				case "ANs2": return "口袋工场";
				case "ANs3": return "口袋工场";
				case "ANsi": return "沉默";
				case "ANst": return "惊恐";
				case "ANsw": return "召唤战鹰";
				case "ANsy": return "口袋工场";
				case "ANtm": return "Midas之手";
				case "AOae": return "耐久渔";
				case "AOcl": return "闪电链";
				case "AOcr": return "致命一击";
				case "AOfs": return "透视";
				case "AOmi": return "镜像";
				case "AOwk": return "疾风步";
				case "AOww": return "剑刃风暴";
				case "Arav": return "暴风乌鸦";
				case "AUau": return "邪恶光环";
				case "AUav": return "吸血光环";
				case "Auhf": return "狂热";
				case "Aven": return "毒针";

				// Five ids in this group share one name. "Aamk" is listed in most hero rows and
				// "A0NR" in the N01O, Nfir and O00P rows, so both are typed as HeroAbility.
				// "A04H", "A0AJ" and "A0QM" appear in no row and get ItemType.None.
				case "A04H": return "属性点";
				case "A07L": return "地震";
				case "A087": return "IllCast";
				case "A0AJ": return "属性点";
				case "A0JD": return "不稳定化合物";
				case "A0L7": return "Basic Stun";
				case "A0NR": return "属性点";
				case "A0QM": return "属性点";
				case "Aamk": return "属性点";

				case "A003": return "时间停止";
				case "A00G": return "移形换位";
				case "A00H": return "群蛇守卫";
				case "A00J": return "永久隐身";
				case "A00O": return "超声冲击波";
				case "A00U": return "月蚀";
				case "A013": return "剧毒新星";
				case "A01H": return "神之力量";
				case "A01L": return "刚毅不屈";
				case "A01P": return "神灭斩";
				case "A01Y": return "重生";
				case "A028": return "狂暴";
				case "A02Q": return "恶魔的掌握";
				case "A02V": return "净化";
				case "A02Z": return "生命汲取";
				case "A034": return "伤害加深";
				case "A03G": return "真龙形态";
				case "A03J": return "驱使恶灵";
				case "A03K": return "黑暗时间";
				case "A03O": return "幻象";
				case "A03Q": return "恩赐解脱";
				case "A03R": return "极寒领域";
				case "A03V": return "Power Word";
				case "A03Z": return "毁灭";
				case "A04B": return "风暴召唤";
				case "A04J": return "驱使恶灵";
				case "A04M": return "驱使恶灵";
				case "A04N": return "驱使恶灵";
				case "A04P": return "暗杀";
				case "A04Q": return "死亡契约";
				// "A04S" returns the same string as the hero id N01A, so a name alone does not
				// tell a hero from an ability. GetItemType tells them apart, giving Hero for N01A
				// and None for "A04S", which no row lists.
				case "A04S": return "沉默术士";
				case "A050": return "激怒";
				case "A054": return "月蚀";
				case "A056": return "射手天赋";
				case "A05B": return "守护天使";
				case "A05T": return "连环霜冻";
				case "A065": return "再装填";
				case "A066": return "无敌斩";
				case "A067": return "死神镰刀";
				case "A06F": return "两极反转";
				case "A06L": return "雷神之怒";
				case "A06R": return "地震";
				case "A06T": return "疯狂生长";
				case "A06X": return "脉冲新星";
				case "A073": return "驱使恶灵";
				case "A07C": return "雷神之怒";
				case "A07K": return "怨灵复生";
				case "A07Q": return "灵魂隔断";
				case "A07T": return "Siren之歌";
				case "A07U": return "Siren之歌";
				case "A07V": return "台风";
				case "A07X": return "自然之怒";
				case "A07Z": return "疯狂生长";
				case "A080": return "蝮蛇突袭";
				case "A088": return "多重施法";
				case "A08H": return "连环霜冻";
				case "A08K": return "Tornado Barrier buff";
				case "A08P": return "死神镰刀";
				case "A093": return "变身";
				case "A095": return "死亡一指";
				case "A09R": return "法力虚空";
				case "A09U": return "复仇";
				case "A09W": return "";
				case "A09Z": return "神灭斩";
				case "A0A1": return "群蛇守卫";
				case "A0A2": return "末日";
				case "A0A6": return "剧毒新星";
				case "A0AF": return "超声冲击波";
				case "A0AG": return "变形术";
				case "A0AK": return "遥控炸弹";
				case "A0AL": return "自然之怒";
				case "A0AQ": return "脉冲新星";
				case "A0AV": return "极寒领域";
				case "A0AW": return "Gaze";
				case "A0B4": return "追踪术";
				case "A0BB": return "暴走";
				case "A0BP": return "极度饥渴";
				case "A0BT": return "黑焰";
				case "A0BY": return "黑洞";
				case "A0C0": return "Tidal Forces";
				case "A0C1": return "长大！";
				case "A0CC": return "生命汲取";
				case "A0CP": return "魔法偷取";
				case "A0CT": return "时光倒流";
				case "A0CY": return "长大！";
				case "A0D5": return "神圣干涉";
				case "A0D9": return "幻化之锋";
				case "A0DH": return "回音击";
				case "A0DR": return "黑焰";
				case "A0DW": return "不可侵犯";
				case "A0E2": return "淘汰之刃";
				case "A0E3": return "法力虚空";
				case "A0EG": return "恶魔之怒";
				case "A0EO": return "幻火";
				case "A0ER": return "守护天使";
				case "A0F3": return "地震";
				case "A0F4": return "";
				case "A0FL": return "肢解";
				case "A0FS": return "时间停止";
				case "A0FV": return "战意";
				case "A0G4": return "幽冥一击";
				case "A0G8": return "复制";
				case "A0G9": return "";
				case "A0H9": return "鬼影重重";
				case "A0HE": return "魂之挽歌";
				case "A0HH": return "魂之挽歌";
				case "A0HI": return "魂之挽歌";
				case "A0HJ": return "魂之挽歌";
				case "A0IH": return "割裂";
				case "A0IN": return "移形换位";
				case "A0J1": return "时间结界";
				case "A0KT": return "月之暗面";
				case "A0KU": return "月之暗面";
				case "A0L2": return "沉默";
				case "A0L3": return "全领域静默";
				case "A0LC": return "激怒";
				case "A0LH": return "割裂";
				case "A0LI": return "凤凰";
				case "A0LT": return "上帝之手";
				case "A0M1": return "无敌斩";
				case "A0MB": return "永久隐身";
				case "A0MK": return "回光返照";
				case "A0MO": return "幻火";
				case "A0MQ": return "元素分离";
				case "A0MU": return "末日";
				case "A0MW": return "分则能成";
				case "A0N9": return "鬼影";
				case "A0NS": return "回光返照";
				case "A0NT": return "死亡守卫";
				case "A0NX": return "死亡守卫";
				case "A0O2": return "原始咆哮";
				case "A0O5": return "万火焚身";
				case "A0OK": return "神智之蚀";
				case "A0OS": return "薄葬";
				case "A0QK": return "复制之墙";
				case "A0QR": return "生命共焚";
				case "A0R0": return "黑暗裂痕";
				case "A0R1": return "闪电擒抱";
				case "A0R3": return "瘟疫";
				case "A0R4": return "瘟疫";
				case "A0RP": return "灵能陷阱";
				case "AEsv": return "幻火";
				case "ANcr": return "化学狂暴";
				case "ANdo": return "末日";

				// "S008" is listed in the E01C row, so typeMapping types it as a hero ability even
				// though it does not begin with "A" like the ids around it.
				case "S008": return "混乱之雨";

				// Item ids start here. Several share a name without being merged: "I006", "I016"
				// and "sor3" to "sor6" return the same string, yet GetItemIdToMerge leaves all six
				// unchanged, so each keeps its own identity in counts.
				case "afac": return "散华卷轴";
				case "ajen": return "死灵书卷轴";
				case "belv": return "精灵皮靴";
				case "bfhr": return "撒旦之邪力";
				case "bgst": return "巨人力量腰带";
				case "bspd": return "死灵书卷轴";
				case "ccmd": return "洛萨之锋";
				case "ches": return "死灵书一级";
				case "ciri": return "法师长袍";
				case "clfm": return "刷新球卷轴";
				case "clsd": return "辉耀卷轴";
				case "crys": return "辉耀卷轴";
				case "desc": return "逃脱匕首";
				case "dsum": return "假腿卷轴";
				case "dust": return "Dust of Appearance";
				case "evtl": return "古因索的邪恶镰刀卷轴";
				case "fgfh": return "蝴蝶剑卷轴";
				case "fgrg": return "蝴蝶剑卷轴";
				case "flag": return "玄铁锤";
				case "gfor": return "伊乌尔的神圣权杖卷轴";
				case "gldo": return "狂战斧";
				case "gomn": return "伊乌尔的神圣权杖卷轴";
				case "grsl": return "圣殿指环";
				case "gsou": return "无用挂件";
				case "gvsm": return "极限法球";
				case "hbth": return "精气之球";
				case "hlst": return "假腿";
				case "horl": return "疯狂面具";
				case "hslv": return "林肯法珠卷轴";
				case "I000": return "岗哨守卫";
				case "I001": return "死灵书三级";
				case "I002": return "死灵书二级";
				case "I003": return "夜叉";
				case "I005": return "Tome of Power";
				case "I006": return "阿哈利姆的节杖";
				case "I008": return "Gold Coins";
				case "I00A": return "紫怨之杖";
				case "I00B": return "紫怨之杖";
				case "I00C": return "紫怨之杖";
				case "I00E": return "Morphling Bug Fix";
				case "I00G": return "空瓶";
				case "I00H": return "空瓶2/3满";
				case "I00I": return "空瓶1/3满";
				case "I00J": return "满的空瓶";
				case "I00K": return "装有神符的空瓶";
				case "I00L": return "先锋盾";
				case "I00N": return "Gold Beta Testing";
				case "I00Q": return "姆乔尼尔";
				case "I00R": return "秘法指环卷轴";
				case "I00T": return "秘法指环";
				case "I00V": return "秘法指环卷轴";
				case "I00W": return "乌鸦";
				case "I00X": return "乌鸦卷轴";
				case "I00Y": return "乌鸦卷轴";
				case "I010": return "DopItem";
				case "I012": return "维拉德卖的赠品";
				case "I013": return "维拉德卖的赠品卷轴";
				case "I014": return "维拉德卖的赠品卷轴";
				case "I016": return "阿哈利姆的节杖";
				case "I019": return "空瓶";
				case "I01A": return "Magebane Trident - 650";
				case "I01B": return "Magebane Trident - 650";
				case "I01E": return "血精石";
				case "I01F": return "挑战头巾";
				case "I01J": return "圣殿指环";
				case "I01K": return "强袭装甲";
				case "I01L": return "强袭装甲卷轴";
				case "I01M": return "强袭装甲卷轴";
				case "I023": return "JuxItem";
				case "infs": return "梅肯斯姆卷轴";
				case "iwbr": return "铁树枝干";
				case "jdrn": return "死亡面具";
				case "kgal": return "魔龙之心";
				case "klmm": return "回复头巾";
				case "kpin": return "无用挂件卷轴";
				case "kybl": return "林肯法珠";
				case "lgdh": return "无用挂件卷轴";
				case "lhst": return "古因索的邪恶镰刀卷轴";
				case "lmbr": return "斯卡迪之眼卷轴";
				case "lnrn": return "达贡之神力2级";
				case "lure": return "水晶剑";
				case "manh": return "散失之刃卷轴";
				case "mcou": return "玄冥盾牌卷轴";
				case "mcri": return "撒旦之邪力卷轴";
				case "mlst": return "达贡之神力3级";
				case "mnsf": return "达贡之神力4级";
				case "mnst": return "梅肯斯姆卷轴";
				case "modt": return "守护指环";
				case "moon": return "漩涡卷轴";
				case "nflg": return "Night Elf Flag";
				case "nspi": return "碎骨锤";
				case "ocor": return "碎骨锤";
				case "odef": return "金箍棒卷轴";
				case "ofir": return "布里扎多大炮";
				case "oflg": return "真视宝石";
				case "ofro": return "黑皇杖";
				case "oli2": return "活力之球";
				case "olig": return "不朽之守护";
				case "oslo": return "振魂石";
				case "oven": return "刷新球";
				case "pams": return "Anti-magic Potion";
				case "pclr": return "林肯法珠卷轴";
				case "pdiv": return "米达斯之手";
				case "penr": return "金箍棒卷轴";
				case "pghe": return "米达斯之手卷轴";
				case "pgin": return "能量之球";
				case "pgma": return "米达斯之手卷轴";
				case "phea": return "Potion of Healing";
				case "pinv": return "漩涡卷轴";
				case "plcl": return "小净化药水";
				case "pman": return "Potion of Mana";
				case "pmna": return "疯狂面具卷轴";
				case "prvt": return "疯狂面具卷轴";
				case "pspd": return "圣剑";
				case "rag1": return "魔龙之心卷轴";
				case "ram1": return "散华";
				case "ram2": return "神秘法杖";
				case "ram3": return "板甲";
				case "ram4": return "辉耀";
				case "rat6": return "刃甲";
				case "rat9": return "刷新球卷轴";
				case "ratf": return "坚韧球";
				case "rde0": return "夜叉";
				case "rde1": return "幻影斧卷轴";
				case "rde2": return "幻影斧卷轴";
				case "rde3": return "洛萨之锋卷轴";
				case "rde4": return "蝴蝶剑";
				case "rdis": return "散失之刃卷轴";
				case "rej1": return "达贡之神力5级";
				case "rej2": return "伊乌尔的神圣权杖";
				case "rej3": return "夜叉";
				case "rej4": return "圆盾";
				case "rej5": return "达贡之神力1级";
				case "rej6": return "治疗指环";
				case "rhe1": return "碎骨锤卷轴";
				case "rhe2": return "水晶剑卷轴";
				case "rhe3": return "达贡之神力卷轴";
				case "rin1": return "玄冥盾牌卷轴";
				case "rlif": return "洛萨之锋卷轴";
				case "rma2": return "达贡之神力卷轴";
				case "rman": return "布里扎多大炮卷轴";
				case "rnec": return "漩涡";
				case "rnsp": return "双刀合璧";
				case "rots": return "统御头盔";
				case "rre1": return "碎骨锤卷轴";
				case "rre2": return "水晶剑卷轴";
				case "rreb": return "布里扎多大炮卷轴";
				case "rres": return "护腕卷轴";
				case "rspd": return "远行鞋卷轴";
				case "rspl": return "远行鞋卷轴";
				case "rsps": return "护腕卷轴";
				case "rst1": return "假腿卷轴";
				case "rugt": return "金箍棒卷轴";
				case "rump": return "麦萨奇米迪的巨斧";
				case "rwat": return "刃甲卷轴";
				case "rwiz": return "魔龙之心卷轴";
				case "sand": return "散华卷轴";
				case "sbok": return "智力斗篷";
				case "schl": return "幻影斧";
				case "scul": return "铁意头盔";
				case "sfog": return "玄冥盾牌";
				case "shar": return "梅肯斯姆卷轴";
				case "shas": return "Scroll of Speed";
				case "shcw": return "虚无宝石";
				case "shdt": return "敏捷便鞋";
				case "shea": return "奶酪";
				case "shhn": return "艺人面罩";
				case "shrs": return "圣者遗物";
				case "shtm": return "巫术法杖";
				case "silk": return "远古祭祀";
				case "sksh": return "半兽人之斧";
				case "skul": return "Blink Moment";
				case "sman": return "动物信使";
				case "sor1": return "流浪法师的斗篷";
				case "sor2": return "阔剑";
				case "sor3": return "阿哈利姆的节杖";
				case "sor4": return "阿哈利姆的节杖";
				case "sor5": return "阿哈利姆的节杖";
				case "sor6": return "阿哈利姆的节杖";
				case "sor7": return "侦查守卫";
				case "sor8": return "瓶装蓝色药水";
				case "sor9": return "幽灵系带";
				case "sora": return "双刃大刀";
				case "soul": return "空明杖";
				case "spre": return "古因索的邪恶镰刀";
				case "sprn": return "振奋宝石";
				case "spsh": return "散华卷轴";
				case "srbd": return "鹰角弓";
				case "sreg": return "Scroll of Regeneration";
				case "sres": return "幽灵系带卷轴";
				case "srrc": return "幽灵系带卷轴";
				case "srtl": return "恶魔刀锋";
				case "ssan": return "Staff of Sanctuary";
				case "ssil": return "回复头巾卷轴";
				case "stel": return "回复头巾卷轴";
				case "stre": return "加速手套";
				case "stwa": return "力量手套";
				case "stwp": return "回城卷轴";
				case "tbak": return "斯卡迪之眼";
				case "tbar": return "贵族圆环";
				case "tbsm": return "锁子甲";
				case "tdex": return "刃甲卷轴";
				case "tdx2": return "黑皇杖卷轴";
				case "tels": return "黯灭刀";
				case "texp": return "黑皇杖卷轴";
				case "tfar": return "护腕卷轴";
				case "tgrh": return "岗哨守卫";
				case "tgxp": return "速度之靴";
				case "thdm": return "斯卡迪之眼";
				case "tkno": return "回复戒指";
				case "tlum": return "远行鞋";
				case "tmmt": return "欢欣之刃";
				case "tmsc": return "攻击之爪";
				case "totw": return "黯灭刀卷轴";
				case "tsct": return "撒旦之邪力卷轴";
				case "tst2": return "不朽之守护卷轴";
				case "vddl": return "不朽之守护卷轴";
				case "ward": return "斯卡迪之眼卷轴";
				case "wcyc": return "双刀合璧卷轴";
				case "whwd": return "短棍";
				case "will": return "黯灭刀卷轴";
				case "wlsd": return "双刀合璧卷轴";
				case "wswd": return "散失之刃";
			}
			// Ids without a display name fall back to the id itself, so callers always receive a
			// non-null string for a non-null id.
			return itemId;
		}

		/// <summary>
		/// Folds ability variants onto one canonical id, so separate casts of the same ability are
		/// counted together. For example, "A0LD" and "A0LL" both become "A0LB", and "AOcr" becomes
		/// "A00E". No target id is itself a case label, so a single call already gives the final id
		/// and calling it again returns the same value.
		/// </summary>
		protected override string GetItemIdToMerge(string oldId)
		{
			// Only exact, case-sensitive matches are folded, and a null oldId reaches the default
			// branch and comes back as null. typeMapping and heroSkills work on the unmerged id,
			// so a target is typed only if some row lists it: "A0LB" is in no row and gives
			// ItemType.None, while its sources "A0LD" and "A0LL" differ too, since only "A0LL" is
			// in a row (Ucrl).
			switch (oldId)
			{
				// "A0J4" and its target "A0IL" return the same name. Only "A0IL" appears in the
				// N01H, N01I, N01J and N01T rows, so the variant has type None until it is merged.
				case "A0J4":
					return "A0IL";
				case "A0LD":
				case "A0LL":
					return "A0LB";
				case "A0JJ":
				case "AHbh":
					return "A09E";
				// Both sources fold onto "A0C5". The Opgh row lists "A0S1" but not "A0C5", so that
				// hero's entries under this key arrive only through the merge.
				case "A0S1":
				case "A0S0":
					return "A0C5";
				case "A0I6":
					return "A0C7";
				case "A0E8":
					return "A0AU";
				// "AEbl" appears both among the sources and as the target, so it returns itself
				// here, while "A03I", "A0ME" and "ANbl" fold onto it. The target is listed in the
				// Edem row, so it stays typed as HeroAbility after merging.
				case "A03I":
				case "A0ME":
				case "AEbl":
				case "ANbl":
					return "AEbl";
				case "A0K9":
				case "A0PL":
				case "A0RW":
					return "A09F";
				// "A0EC" comes from the Hvsh row while "A08F", "A08G" and "A08I" come from Hmkg,
				// and "A083" itself is also in the Hmkg row. After merging, ids from both heroes
				// count under one key, although "A0EC" and "A083" return different names.
				case "A08F":
				case "A08G":
				case "A08I":
				case "A0EC":
					return "A083";
				// Trace for an Oshd id: GetHeroesByAbility("A0GK") gives { "Oshd" }, this case
				// turns "A0GK" into "A04X", and GetItemName returns the same string for both ids,
				// so the displayed name does not change.
				case "A0GK":
					return "A04X";
				case "A0F1":
					return "A06O";
				// "A06N", "A072", "A074" and "A078" all appear in the UC76 row next to their
				// target "A02M", so for that hero five raw ids collapse into one. The same row
				// also lists "A03J", "A04J", "A04M", "A04N" and "A073", which share a name but
				// have no case here and stay separate.
				case "A06N":
				case "A072":
				case "A074":
				case "A078":
					return "A02M";
				case "A0G2":
				case "AOcl":
					return "A00Y";
				case "A0ML":
					return "A0GJ";
				case "ANc2":
				case "ANc3":
				case "ANcs":
					return "ANc1";
				case "A08Q":
					return "A0H4";
				case "A0MM":
					return "A0JP";
				// "A03N" comes from the U00A row and "AOcr" from both the NC00 and Obla rows,
				// while the target "A00E" is in the HC49 row. This one merged key therefore
				// collects ids from four heroes.
				case "A03N":
				case "AOcr":
					return "A00E";
				case "A0CL":
					return "A09N";
				case "A0F9":
				case "A0JQ":
					return "A071";
				case "A0K3":
					return "A0BD";
				// "A089", "A08A" and "A08D" are in the Hmkg row together with their target "A04W".
				// Together with the "A083" group above, the fourteen ids of that row reduce to
				// eight after merging.
				case "A089":
				case "A08A":
				case "A08D":
					return "A04W";
				case "A0RH":
					return "A01I";
				case "A0M0":
					return "A0DK";
				case "A0RY":
				case "Auhf":
					return "A05D";
				case "A07F":
				case "A091":
					return "A01D";
				// "AHhb" is listed in the Hhkl, Hpal and Hpb1 rows, but its target "A02F" is in no
				// row. After merging, GetItemType gives None and GetHeroesByAbility gives an empty
				// array for it, so those lookups need the original id.
				case "AHhb":
					return "A02F";
				case "A09K":
					return "A02J";
				case "A0QP":
					return "A0QO";
				case "A0JC":
					return "A006";
				case "A03H":
				case "AEmb":
					return "A02K";
				case "A0EP":
					return "A07Y";
				case "ANms":
					return "A0MP";
				case "A0RV":
					return "A0RL";
				// "AEme" comes from the Edmm row, and its target "A0MV" is the id the Eevi and
				// Eevm rows list, so merging puts these three heroes under one key.
				case "AEme":
				case "AEvi":
					return "A0MV";
				case "AOmi":
					return "A063";
				case "A048":
				case "A0KW":
				case "A0KX":
					return "A040";
				// Neither source is in any row, so both are typed None. The target "A0MT" is in
				// the H00H row, so merging here turns an untyped id into a typed one.
				case "AEfk":
				case "AHbz":
					return "A0MT";
				case "A0CF":
					return "A09D";
				case "A04Z":
					return "A04Y";
				case "A08O":
					return "A05X";
				case "ANs1":
				case "ANs2":
				case "ANs3":
					return "ANsy";
				// "A0MY" comes from the EC57 row and "Aven" from no row, while the target "A01E"
				// is in the U007 row.
				case "A0MY":
				case "Aven":
					return "A01E";
				// The four sources and the target all come from the N01O row, whose nine ids
				// reduce to five after merging.
				case "A0AB":
				case "A0AC":
				case "A0AD":
				case "A0AE":
					return "A0AA";
				case "A0EI":
					return "A0EE";
				case "A0H0":
					return "A01G";
				case "A0RB":
				case "AEsh":
					return "A0Q7";
				// Six ids fold onto "A07B". Only "A0EY" is listed in a row (Nfir), and the target
				// itself is in none.
				case "A0DP":
				case "A0DQ":
				case "A0EY":
				case "A0EZ":
				case "A0F0":
				case "A0FH":
					return "A07B";
				// The target "A07H" and four of its sources, "A07I", "A07J", "A07M" and "A0P6",
				// are in the UC76 row, "A0QB" is in the Nbrn row, and "ANsi" is in no row.
				case "A07I":
				case "A07J":
				case "A07M":
				case "A0P6":
				case "A0QB":
				case "ANsi":
					return "A07H";
				case "A0M9":
					return "A01W";
				case "A0RG":
					return "A0E6";
				case "A0HY":
				case "A0I2":
					return "A0HW";
				case "A0KY":
					return "A052";
				case "A0N5":
					return "A01X";
				// "A0RZ" from the H001 row and "AHtb" from the NC00 row meet under "A0JB", which
				// no row lists.
				case "A0RZ":
				case "AHtb":
					return "A0JB";
				case "A0LF":
					return "A0I8";
				case "A0R7":
					return "A0QH";
				// Of these ids only "A0LK" is in a row (EC45), and the target "A0IT" is in none,
				// so merging moves that hero's entries to a key that GetItemType reports as None.
				case "A0KE":
				case "A0LA":
				case "A0LK":
					return "A0IT";
				case "AEar":
					return "A029";
				case "A0RX":
					return "A0MN";
				// "A07A" from the Naka row and "AOwk" from the Obla row both become "A025", which
				// the E004 row lists.
				case "A07A":
				case "AOwk":
					return "A025";
				// Any id without a variant mapping is returned unchanged, including item and hero
				// ids.
				default:
					return oldId;
			}
		}

		/// <summary>
		/// Builds all three lookup tables once per AppDomain, before the handler's first use.
		/// Nothing assigns them afterwards, so readers share them without locking.
		/// </summary>
		static DotaItemHandler()
		{
			// Each constant's value equals its name, so the hero table below refers to ids by
			// identifier. A mistyped name then fails at compile time instead of silently adding a
			// wrong id.
			const string E002 = "E002";
			const string E004 = "E004";
			const string E005 = "E005";
			const string E00P = "E00P";
			const string E01A = "E01A";
			const string E01B = "E01B";
			const string E01C = "E01C";
			const string E01P = "E01P";
			const string E01Y = "E01Y";
			const string EC45 = "EC45";
			const string EC57 = "EC57";
			const string EC77 = "EC77";
			const string Edem = "Edem";
			const string Edmm = "Edmm";
			const string Eevi = "Eevi";
			const string Eevm = "Eevm";
			const string Ekee = "Ekee";
			const string Emns = "Emns";
			const string Emoo = "Emoo";
			const string Ewar = "Ewar";
			// The constants are used only to write hero ids in the table below. Ability ids there
			// stay string literals, so a mistyped ability id still compiles and is simply typed as
			// HeroAbility under the mistyped key.
			const string H000 = "H000";
			const string H001 = "H001";
			const string H004 = "H004";
			const string H008 = "H008";
			const string H00A = "H00A";
			const string H00D = "H00D";
			const string H00E = "H00E";
			const string H00F = "H00F";
			const string H00G = "H00G";
			const string H00H = "H00H";
			const string H00I = "H00I";
			const string H00J = "H00J";
			const string H00K = "H00K";
			const string H00N = "H00N";
			const string H00Q = "H00Q";
			const string H00R = "H00R";
			const string H00S = "H00S";
			const string H00V = "H00V";
			const string Hamg = "Hamg";
			const string Harf = "Harf";
			const string Hblm = "Hblm";
			const string HC49 = "HC49";
			const string HC92 = "HC92";
			const string Hhkl = "Hhkl";
			const string Hjai = "Hjai";
			const string Hlgr = "Hlgr";
			const string Hmbr = "Hmbr";
			const string Hmkg = "Hmkg";
			const string Hpal = "Hpal";
			const string Hpb1 = "Hpb1";
			const string Huth = "Huth";
			const string Hvsh = "Hvsh";
			const string Hvwd = "Hvwd";
			const string N00R = "N00R";
			const string N013 = "N013";
			const string N014 = "N014";
			const string N015 = "N015";
			const string N016 = "N016";
			const string N017 = "N017";
			const string N01A = "N01A";
			const string N01H = "N01H";
			const string N01I = "N01I";
			const string N01J = "N01J";
			const string N01O = "N01O";
			const string N01T = "N01T";
			const string N01V = "N01V";
			const string N01W = "N01W";
			const string N02B = "N02B";
			const string Naka = "Naka";
			const string Nal3 = "Nal3";
			const string Nalc = "Nalc";
			const string Nbbc = "Nbbc";
			const string Nbrn = "Nbrn";
			const string NC00 = "NC00";
			const string Nfir = "Nfir";
			const string Npbm = "Npbm";
			const string Nrob = "Nrob";
			const string Ntin = "Ntin";
			const string O00J = "O00J";
			const string O00P = "O00P";
			const string Obla = "Obla";
			const string Ofar = "Ofar";
			const string Ogrh = "Ogrh";
			const string Opgh = "Opgh";
			const string Orkn = "Orkn";
			const string Oshd = "Oshd";
			const string Otch = "Otch";
			const string U000 = "U000";
			const string U006 = "U006";
			const string U007 = "U007";
			const string U008 = "U008";
			const string U00A = "U00A";
			const string U00E = "U00E";
			const string U00F = "U00F";
			const string U00K = "U00K";
			const string U00P = "U00P";
			const string Uanb = "Uanb";
			const string Ubal = "Ubal";
			const string UC01 = "UC01";
			const string UC11 = "UC11";
			const string UC18 = "UC18";
			const string UC42 = "UC42";
			const string UC60 = "UC60";
			const string UC76 = "UC76";
			const string UC91 = "UC91";
			const string Ucrl = "Ucrl";
			const string Udea = "Udea";
			const string Udre = "Udre";
			const string Uktl = "Uktl";
			const string Ulic = "Ulic";
			// A new hero written by identifier in the table needs its constant declared here
			// first. The constants are locals of the static constructor and exist only inside it.
			const string Usyl = "Usyl";

			// Each row is a hero id followed by its ability ids. The order of rows decides the
			// order of the results from GetHeroesByAbility, and the first row with a given id wins
			// in GetAbilitiesByHero. Variant ids are listed next to their base ability, for
			// example Hmkg lists "A08F", "A08G" and "A08I" beside "A083", so each variant is still
			// typed as HeroAbility and found by GetHeroesByAbility. GetItemIdToMerge later folds
			// those variants together.
			DotaHeroSkill[] hs = new DotaHeroSkill[]
		{
			new DotaHeroSkill(E002, "Aamk", "A04B", "A00N", "A00Y", "A0RY"),
			new DotaHeroSkill(E004, "A04Q", "A025", "A030", "Aamk", "AHfa"),
			new DotaHeroSkill(E005, "A062", "A042", "A054", "Aamk", "A041", "A00U"),
			new DotaHeroSkill(E00P, "A0O7", "A0O6", "A0O8", "A0O5", "Aamk"),
			new DotaHeroSkill(E01A, "A0NO", "A0NM", "A0NT", "A0NE", "Aamk", "A0NX"),
			new DotaHeroSkill(E01B, "A0FX", "A0NA", "A0HW", "A0H9", "Aamk"),
			new DotaHeroSkill(E01C, "A0J5", "A0AS", "A06P", "S008", "Aamk"),
			new DotaHeroSkill(E01P, "A0RB", "A0PL", "A03P", "A03Q", "Aamk"),
			new DotaHeroSkill(E01Y, "A0RP", "A0RO", "A0RE", "Aamk", "A0RV"),
			new DotaHeroSkill(EC45, "A081", "Aamk", "A0CZ", "A0LK", "A0J1"),
			new DotaHeroSkill(EC57, "Aamk", "AEsh", "A0MY", "A0MS", "A013", "A0A6"),
			new DotaHeroSkill(EC77, "Aamk", "A05D", "A080", "A09V", "A0MM"),
			new DotaHeroSkill(Edem, "Aamk", "A0KY", "A022", "AEbl", "A0E3"),
			new DotaHeroSkill(Edmm, "AEmb", "AEim", "AEev", "AEme"),
			new DotaHeroSkill(Eevi, "A04L", "Aamk", "A0H4", "A07Q", "A0MV"),
			new DotaHeroSkill(Eevm, "A0MV"),
			new DotaHeroSkill(Ekee, "Aamk", "A035", "A06W", "A06V", "A06X", "A0AQ"),
			new DotaHeroSkill(Emns, "Aamk", "A06Q", "A01O", "AEfn", "A07X", "A0AL"),
			new DotaHeroSkill(Emoo, "A0DX", "A01B", "A0DW", "A0DY", "Aamk"),
			new DotaHeroSkill(Ewar, "AEsh", "A0PL", "A03P", "A03Q", "Aamk"),
			new DotaHeroSkill(H000, "Aamk", "A01L", "A00L", "A00V", "A00S"),
			new DotaHeroSkill(H001, "Aamk", "A0RZ", "A01K", "A01M", "A01H"),
			new DotaHeroSkill(H004, "Aamk", "A01F", "A027", "A001", "A01P", "A09Z"),
			new DotaHeroSkill(H008, "A0FV", "A0M3", "A0GP", "A0FW", "Aamk"),
			new DotaHeroSkill(H00A, "A0LV", "A069", "A0LT", "Aamk", "A0KM"),
			new DotaHeroSkill(H00D, "A0OO", "A0O1", "Aamk", "A0O0", "A0O2"),
			new DotaHeroSkill(H00E, "A03G", "A03F", "Aamk", "A0AR", "A0CL"),
			new DotaHeroSkill(H00F, "A03G", "A03F", "Aamk", "A0AR", "A0CL"),
			new DotaHeroSkill(H00G, "A03G", "A03F", "Aamk", "A0AR", "A0CL"),
			new DotaHeroSkill(H00H, "Aamk", "A09D", "A0MT", "A0CE", "A0CC", "A02Z"),
			new DotaHeroSkill(H00I, "Aamk", "A0N8", "A0NB", "A0N7", "A0MW"),
			new DotaHeroSkill(H00J, "Aamk", "A0N8", "A0NB", "A0N7", "A0MW"),
			new DotaHeroSkill(H00K, "Aamk", "A06H", "A05J", "A06B", "A0AK"),
			new DotaHeroSkill(H00N, "A0QK", "A0R7", "A0QG", "Aamk", "A0QE"),
			new DotaHeroSkill(H00Q, "A0QR", "A0QQ", "A0QN", "A0QP", "Aamk"),
			new DotaHeroSkill(H00R, "A0R3", "A0R5", "A0QV", "Aamk", "A01N"),
			new DotaHeroSkill(H00S, "A0R6", "A0R1", "A0QY", "Aamk", "A0QW"),
			new DotaHeroSkill(H00V, "A02V", "A0G2", "A0MP", "A012", "Aamk"),
			new DotaHeroSkill(Hamg, "A07Z", "A01Z", "A01V", "Aamk", "A01U"),
			new DotaHeroSkill(Harf, "A08N", "A08V", "A0ER", "A06A", "Aamk"),
			new DotaHeroSkill(Hblm, "A085", "A07Y", "A0MO", "A07N", "Aamk", "A0EO"),
			new DotaHeroSkill(HC49, "Aamk", "A00E", "A0BA", "A063", "A07U"),
			new DotaHeroSkill(HC92, "Aamk", "A0DZ", "A0K9", "A00J", "A0RG"),
			new DotaHeroSkill(Hhkl, "AHhb", "AHds", "AHre", "AHad"),
			new DotaHeroSkill(Hjai, "Aamk", "A01D", "A04C", "AHab", "A03R", "A0AV"),
			new DotaHeroSkill(Hlgr, "A03G", "A03F", "Aamk", "A0AR", "A0CL"),
			new DotaHeroSkill(Hmbr, "Aamk", "A020", "A0N5", "A0JC", "A07C", "A06L"),
			new DotaHeroSkill(Hmkg, "A011", "A04W", "A083", "A088", "Aamk", "A089", "A007", "A08F", "A08A", "A01T", "A08G", "A08D", "A00F", "A08I"),
			new DotaHeroSkill(Hpal, "AHhb", "AHds", "AHre", "AHad"),
			new DotaHeroSkill(Hpb1, "AHhb", "AHds", "AHre", "AHad"),
			new DotaHeroSkill(Huth, "A059", "A0LC", "A03Y", "Aamk", "ANic"),
			new DotaHeroSkill(Hvsh, "A0LH", "A0I8", "A0EC", "Aamk", "A0LE"),
			new DotaHeroSkill(Hvwd, "Aamk", "A02A", "A045", "A0AP", "A00G"),
			new DotaHeroSkill(N00R, "Aamk", "A0QT", "A0RA", "A01I", "A0R0"),
			new DotaHeroSkill(N013, "A0A5", "A0A8", "ANsw", "ANst"),
			new DotaHeroSkill(N014, "A0A5", "A0A8", "ANsw", "ANst"),
			new DotaHeroSkill(N015, "A0A5", "A0A8", "ANsw", "ANst"),
			new DotaHeroSkill(N016, "Aamk", "A0BE", "A0BC", "A0BD", "A0BB"),
			new DotaHeroSkill(N017, "Aamk", "A0BE", "A0BC", "A0BD", "A0BB"),
			new DotaHeroSkill(N01A, "A0LZ", "A0LR", "A0KD", "A0L3", "Aamk"),
			new DotaHeroSkill(N01H, "Aamk", "A0J6", "A0IL", "A0O3", "ANcr"),
			new DotaHeroSkill(N01I, "Aamk", "A0J6", "A0IL", "A0O3", "ANcr"),
			new DotaHeroSkill(N01J, "Aamk", "A0J6", "A0IL", "A0O3", "ANcr"),
			new DotaHeroSkill(N01O, "A0NR", "A0A5", "A0A8", "A0AA", "A0AG", "A0AB", "A0AC", "A0AD", "A0AE"),
			new DotaHeroSkill(N01T, "Aamk", "A0J6", "A0IL", "A0O3", "ANcr"),
			new DotaHeroSkill(N01V, "A0L8", "A0LN", "A0KV", "Aamk", "A0KU"),
			new DotaHeroSkill(N01W, "A0OS", "A0OR", "A0NV", "Aamk", "A0NQ"),
			new DotaHeroSkill(N02B, "Aamk", "A0BE", "A0BC", "A0BD", "A0BB"),
			new DotaHeroSkill(Naka, "Aamk", "A000", "A07A", "A004", "A0B4"),
			new DotaHeroSkill(Nal3, "ANhs", "ANab", "ANcr", "ANtm"),
			new DotaHeroSkill(Nalc, "ANhs", "ANab", "ANcr", "ANtm"),
			new DotaHeroSkill(Nbbc, "Aamk", "A047", "A05G", "A00K", "A0M1"),
			new DotaHeroSkill(Nbrn, "A0QB", "Aamk", "A029", "A026", "A056"),
			new DotaHeroSkill(NC00, "Aamk", "AHtb", "AOcr", "AUav", "A01Y"),
			new DotaHeroSkill(Nfir, "A0FU", "A0BR", "A0HE", "A0EY", "A0NR"),
			new DotaHeroSkill(Npbm, "A06M", "Acdh", "A0MX", "A0MQ", "Aamk"),
			new DotaHeroSkill(Nrob, "ANsy", "ANcs", "ANeg", "ANrg", "ANs1", "ANc1", "ANs2", "ANc2", "ANs3", "ANc3"),
			new DotaHeroSkill(Ntin, "A065", "A049", "A05E", "Aamk", "A0BQ"),
			new DotaHeroSkill(O00J, "Aamk", "A0ML", "A0G4", "A0G5", "A0ES"),
			new DotaHeroSkill(O00P, "A0G6", "A0G8", "A0NR", "A0KX", "A0FN"),
			new DotaHeroSkill(Obla, "AOwk", "AOcr", "AOmi", "AOww"),
			new DotaHeroSkill(Ofar, "A03Z", "A044", "Aamk", "A046", "A04E"),
			new DotaHeroSkill(Ogrh, "A0DB", "A0DA", "A0D7", "A0D9", "Aamk"),
			new DotaHeroSkill(Opgh, "Aamk", "A0I6", "A0S1", "A0C6", "A0E2"),
			new DotaHeroSkill(Orkn, "Aamk", "A00P", "A0RX", "A010", "A00H", "A0A1"),
			new DotaHeroSkill(Oshd, "A02Q", "A0GK", "A04V", "A04Y", "Aamk"),
			new DotaHeroSkill(Otch, "A0DH", "A0DL", "A0M0", "A0DJ", "Aamk"),
			new DotaHeroSkill(U000, "Aamk", "A09K", "A09U", "A02K", "A02L"),
			new DotaHeroSkill(U006, "A0BP", "A0BK", "A0BH", "Aamk", "A0BG"),
			new DotaHeroSkill(U007, "A0JQ", "Aamk", "A06Y", "A01E", "A028"),
			new DotaHeroSkill(U008, "Aamk", "A03E", "A02G", "A093", "A03D"),
			new DotaHeroSkill(U00A, "A03O", "A03N", "A0RW", "A055", "Aamk"),
			new DotaHeroSkill(U00E, "A067", "A05V", "A060", "A0MC", "Aamk", "A08P"),
			new DotaHeroSkill(U00F, "A06I", "A06D", "A0FL", "A06K", "Aamk"),
			new DotaHeroSkill(U00K, "A06R", "A0H0", "A06O", "A0FA", "Aamk", "A0F1", "A0F3"),
			new DotaHeroSkill(U00P, "Aamk", "A0OK", "A0OJ", "A0OI", "A0OG"),
			new DotaHeroSkill(Uanb, "A03V", "Aamk", "A04G", "A0AS", "A08O"),
			new DotaHeroSkill(Ubal, "A00T", "A0CA", "A0CG", "A0CT", "Aamk"),
			new DotaHeroSkill(UC01, "Aamk", "A0Q7", "A0ME", "A04A", "A00O", "A0AF"),
			new DotaHeroSkill(UC11, "Aamk", "A02S", "A037", "A024", "A06F"),
			new DotaHeroSkill(UC18, "Aamk", "A02J", "A0MN", "A02N", "A095", "A09W"),
			new DotaHeroSkill(UC42, "Aamk", "A094", "A05Y", "A0FE", "A0MU", "A0A2"),
			new DotaHeroSkill(UC60, "Aamk", "A08X", "A0C4", "A0MD", "A07K"),
			new DotaHeroSkill(UC76, "A02C", "Aamk", "A02M", "A0P6", "A073", "A07H", "A03J", "A06N", "A07I", "A04J", "A072", "A07J", "A04M", "A074", "A07M", "A04N", "A078"),
			new DotaHeroSkill(UC91, "Aamk", "A05C", "A01W", "A0JJ", "A034"),
			new DotaHeroSkill(Ucrl, "A0BU", "A0CY", "Aamk", "A0LL", "A0BZ"),
			new DotaHeroSkill(Udea, "A0NS", "A0MG", "A0I3", "A0MF", "Aamk"),
			new DotaHeroSkill(Udre, "A086", "A08E", "A03K", "Aamk", "A02H"),
			new DotaHeroSkill(Uktl, "Aamk", "A0I7", "A0B7", "A0B1", "A0BY"),
			new DotaHeroSkill(Ulic, "Aamk", "A053", "A07F", "A08R", "A05T", "A08H"),
			new DotaHeroSkill(Usyl, "A04P", "Aamk", "A03U", "A03S", "A064")
		};

			// The hero table must be assigned to the static field before typeMapping is built,
			// because the loop below reads heroSkills, not the local array.
			heroSkills = hs;

			// These ids are typed as Item by the loop below, and each one must appear only once.
			items = new List<string>(new string[]
		{
			"afac",
			"ajen",
			"belv",
			"bfhr",
			"bgst",
			"bspd",
			"ccmd",
			"ches",
			"ciri",
			"clfm",
			"clsd",
			"crys",
			"desc",
			"dsum",
			"dust",
			"evtl",
			"fgfh",
			"fgrg",
			"flag",
			"gfor",
			"gldo",
			"gomn",
			"grsl",
			"gsou",
			"gvsm",
			"hbth",
			"hlst",
			"horl",
			"hslv",
			"I000",
			"I001",
			"I002",
			"I003",
			"I005",
			"I006",
			"I008",
			"I00A",
			"I00B",
			"I00C",
			"I00E",
			"I00G",
			"I00H",
			"I00I",
			"I00J",
			"I00K",
			"I00L",
			"I00N",
			"I00Q",
			"I00R",
			"I00T",
			"I00V",
			"I00W",
			"I00X",
			"I00Y",
			"I010",
			"I012",
			"I013",
			"I014",
			"I016",
			"I019",
			"I01A",
			"I01B",
			"I01E",
			"I01F",
			"I01J",
			"I01K",
			"I01L",
			"I01M",
			"I023",
			"infs",
			"iwbr",
			"jdrn",
			"kgal",
			"klmm",
			"kpin",
			"kybl",
			"lgdh",
			"lhst",
			"lmbr",
			"lnrn",
			"lure",
			"manh",
			"mcou",
			"mcri",
			"mlst",
			"mnsf",
			"mnst",
			"modt",
			"moon",
			"nflg",
			"nspi",
			"ocor",
			"odef",
			"ofir",
			"oflg",
			"ofro",
			"oli2",
			"olig",
			"oslo",
			"oven",
			"pams",
			"pclr",
			"pdiv",
			"penr",
			"pghe",
			"pgin",
			"pgma",
			"phea",
			"pinv",
			"plcl",
			"pman",
			"pmna",
			"prvt",
			"pspd",
			"rag1",
			"ram1",
			"ram2",
			"ram3",
			"ram4",
			"rat6",
			"rat9",
			"ratf",
			"rde0",
			"rde1",
			"rde2",
			"rde3",
			"rde4",
			"rdis",
			"rej1",
			"rej2",
			"rej3",
			"rej4",
			"rej5",
			"rej6",
			"rhe1",
			"rhe2",
			"rhe3",
			"rin1",
			"rlif",
			"rma2",
			"rman",
			"rnec",
			"rnsp",
			"rots",
			"rre1",
			"rre2",
			"rreb",
			"rres",
			"rspd",
			"rspl",
			"rsps",
			"rst1",
			"rugt",
			"rump",
			"rwat",
			"rwiz",
			"sand",
			"sbok",
			"schl",
			"scul",
			"sfog",
			"shar",
			"shas",
			"shcw",
			"shdt",
			"shea",
			"shhn",
			"shrs",
			"shtm",
			"silk",
			"sksh",
			"skul",
			"sman",
			"sor1",
			"sor2",
			"sor3",
			"sor4",
			"sor5",
			"sor6",
			"sor7",
			"sor8",
			"sor9",
			"sora",
			"soul",
			"spre",
			"sprn",
			"spsh",
			"srbd",
			"sreg",
			"sres",
			"srrc",
			"srtl",
			"ssan",
			"ssil",
			"stel",
			"stre",
			"stwa",
			"stwp",
			"tbak",
			"tbar",
			"tbsm",
			"tdex",
			"tdx2",
			"tels",
			"texp",
			"tfar",
			"tgrh",
			"tgxp",
			"thdm",
			"tkno",
			"tlum",
			"tmmt",
			"tmsc",
			"totw",
			"tsct",
			"tst2",
			"vddl",
			"ward",
			"wcyc",
			"whwd",
			"will",
			"wlsd",
			"wswd",
		});

			// Items are added before heroes and abilities, so an id that is both an item and a
			// listed ability stays typed as Item. Plain Add is used for items, so a duplicate in
			// the item list throws ArgumentException here. Since this is the static constructor,
			// that surfaces as a TypeInitializationException and the class can no longer be used
			// at all.
			typeMapping = new SortedList<string, ItemType>(1000);
			// The capacity of 1000 set just above reserves room, so inserts do not regrow the list
			// while the count stays below it. SortedList keeps its keys in one sorted array, so an
			// insert that lands in the middle shifts the later entries.
			foreach (string item in items)
			{
				// An id added here also needs a case in GetItemName to get a readable name.
				// Without one, GetItemName returns the id itself.
				typeMapping.Add(item, ItemType.Item);
			}
			// Rows are processed in table order, and within a row the hero id goes in before its
			// abilities. For the Eevm row, "Eevm" is added as Hero and "A0MV", already added by
			// the earlier Eevi row, is skipped, so a later row never changes the type an earlier
			// row recorded.
			foreach (DotaHeroSkill hero in heroSkills)
			{
				// Hero ids use plain Add, so two rows with the same hero id throw during type
				// initialisation. The same happens if a hero id matches an item id or an ability
				// already recorded from an earlier row. Each hero id must stay unique across every
				// table here.
				typeMapping.Add(hero.Id, ItemType.Hero);
				foreach (string ability in hero.Skills)
				{
					// Abilities are shared between rows, for example "Aamk" appears in almost
					// every row and "A03G" in four dragon-knight rows. Only the first sighting is
					// added, and an id already typed as Item or Hero is left as it is.
					if (!typeMapping.ContainsKey(ability))
						typeMapping.Add(ability, ItemType.HeroAbility);
				}
			}
		}

		/// <summary>
		/// Immutable pairing of a hero id with its ability ids. The params array is kept as passed,
		/// so a row built with no ability ids holds an empty array, never null.
		/// </summary>
		private class DotaHeroSkill
		{
			private readonly string id;
			/// <summary>
			/// Holds the very array the constructor received, which GetAbilitiesByHero hands to its
			/// callers. An id may repeat within it, and GetHeroesByAbility then matches each
			/// repetition separately.
			/// </summary>
			private readonly string[] skills;

			/// <summary>
			/// With the params form each row lists its abilities inline. A caller that passes an
			/// existing array instead shares that array with this row.
			/// </summary>
			public DotaHeroSkill(string id, params string[] skills)
			{
				this.id = id;
				this.skills = skills;
			}

			/// <summary>
			/// Used as a typeMapping key by the static constructor, so it must be non-null and
			/// unique across items, heroes and earlier abilities. GetAbilitiesByHero compares it
			/// with == and returns the first row that matches.
			/// </summary>
			public string Id
			{
				get { return id; }
			}

			/// <summary>
			/// Returns the stored array itself. Writing into it would change what
			/// GetAbilitiesByHero and GetHeroesByAbility see, but not typeMapping, which was filled
			/// once from the original contents.
			/// </summary>
			public string[] Skills
			{
				get { return skills; }
			}
		}
	}
}
