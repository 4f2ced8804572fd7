/*
 * Builds static lookup tables of melee ids once, in the static constructor, from entry strings
 * that hold a four-character id, one separator character and a display name. Add fills the kind
 * and name tables for every entry; AddHero also registers a hero's abilities and links hero and
 * abilities in both directions. The overrides only read these tables with TryGetValue, so an
 * unknown id gives a default result instead of an exception. GetItemIdToMerge is a fixed switch
 * that reads no table.
 */
using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// Names and kinds of the ids of melee games (ROC/TFT): the four races, the neutral heroes and the
    /// items. Each entry is an id, a space and its name.
    /// </summary>
    internal sealed class MeleeItemHandler : ItemHandler
    {
        /// <summary>
        /// Every entry passed to Add lands in both types and names under the same id. These tables
        /// are written only by the static constructor and are shared by all instances.
        /// </summary>
        private static readonly Dictionary<string, ItemType> types = new Dictionary<string, ItemType>();
        private static readonly Dictionary<string, string> names = new Dictionary<string, string>();
        /// <summary>
        /// Filled only by AddHero, so only the heroes declared there have ability lists, and each
        /// ability maps back to exactly one hero.
        /// </summary>
        private static readonly Dictionary<string, string[]> abilitiesByHero = new Dictionary<string, string[]>();
        private static readonly Dictionary<string, string> heroByAbility = new Dictionary<string, string>();

        /// <summary>
        /// Unknown ids yield ItemType.None.
        /// </summary>
        protected override ItemType GetItemType(string id)
        {
            ItemType type;
            // On a miss, TryGetValue leaves type at default(ItemType), which is 0, the None
            // member.
            types.TryGetValue(id, out type);
            return type;
        }

        /// <summary>
        /// A melee skill belongs to one hero; an unknown id yields an empty array.
        /// </summary>
        protected override string[] GetHeroesByAbility(string abilityId)
        {
            string hero;
            // A new one-element array is built on each call; for "AHbz" it is { "Hamg" }.
            return heroByAbility.TryGetValue(abilityId, out hero) ? new string[] { hero } : new string[0];
        }

        protected override string[] GetAbilitiesByHero(string heroId)
        {
            string[] abilities;
            // A known hero gets the array that AddHero stored, in the order its abilities were
            // listed. An id without a list, such as the morphed form "Edmm", gets an empty array.
            return abilitiesByHero.TryGetValue(heroId, out abilities) ? abilities : new string[0];
        }

        /// <summary>
        /// Ids without a name fall back to the id itself.
        /// </summary>
        public override string GetItemName(string itemId)
        {
            string name;
            // Every id registered through Add has a name, so the fallback applies only to ids
            // outside these tables.
            return names.TryGetValue(itemId, out name) ? name : itemId;
        }

        /// <summary>
        /// Folds the other forms of a hero or unit (morphs, burrowed or stone forms) onto the id that
        /// is trained. No target is itself folded, so a second call returns the same id.
        /// </summary>
        protected override string GetItemIdToMerge(string oldId)
        {
            // Example: "ucrm" gives "ucry", and "ucry" then falls to default and comes back as it
            // is; "Nal2" and "Nal3" both give "Nalc".
            switch (oldId)
            {
                case "Edmm":
                    return "Edem";
                case "Nrob":
                    return "Ntin";
                case "Nalm":
                case "Nal2":
                case "Nal3":
                    return "Nalc";
                case "edcm":
                    return "edoc";
                case "edtm":
                    return "edot";
                case "ucrm":
                    return "ucry";
                case "ugrm":
                    return "ugar";
                default:
                    return oldId;
            }
        }

        /// <summary>
        /// Runs once, before the type is first used. If any Add throws, for example on a repeated
        /// id, the type cannot be initialized and every later use of it fails.
        /// </summary>
        static MeleeItemHandler()
        {
            // Abilities are typed HeroAbility, not Skill, so ItemType.AllItems, which lacks
            // HeroAbility, does not cover them.
            AddHero("Hamg 大魔法师", "AHbz 暴风雪", "AHwe 召唤水元素", "AHab 辉煌光环", "AHmt 群体传送");
            AddHero("Hmkg 山丘之王", "AHtb 风暴之锤", "AHtc 雷霆一击", "AHbh 重击", "AHav 天神下凡");
            AddHero("Hpal 圣骑士", "AHhb 神圣之光", "AHds 神圣护甲", "AHad 专注光环", "AHre 复活");
            AddHero("Hblm 血魔法师", "AHfs 烈焰风暴", "AHbn 放逐", "AHdr 魔法吸取", "AHpx 火凤凰");
            AddHero("Obla 剑圣", "AOwk 疾风步", "AOmi 镜像", "AOcr 致命一击", "AOww 剑刃风暴");
            AddHero("Ofar 先知", "AOcl 闪电链", "AOfs 透视", "AOsf 野兽幽魂", "AOeq 地震");
            AddHero("Otch 牛头人酋长", "AOsh 震荡波", "AOws 战争践踏", "AOae 耐久光环", "AOre 重生");
            AddHero("Oshd 暗影猎手", "AOhw 医疗波", "AOhx 妖术", "AOsw 毒蛇守卫", "AOvd 巫毒");
            AddHero("Udea 死亡骑士", "AUdc 死亡缠绕", "AUdp 死亡契约", "AUau 邪恶光环", "AUan 操纵死尸");
            AddHero("Ulic 巫妖", "AUfn 霜冻新星", "AUfa 霜冻护甲", "AUdr 黑暗仪式", "AUdd 死亡凋零");
            AddHero("Udre 恐惧魔王", "AUcs 腐臭蜂群", "AUsl 睡眠", "AUav 吸血光环", "AUin 地狱火");
            AddHero("Ucrl 地穴领主", "AUim 穿刺", "AUts 尖刺外壳", "AUcb 腐尸甲虫", "AUls 蝗虫群");
            AddHero("Edem 恶魔猎手", "AEmb 法力燃烧", "AEim 献祭", "AEev 闪避", "AEme 恶魔变身");
            AddHero("Ekee 丛林守护者", "AEer 纠缠根须", "AEfn 自然之力", "AEah 荆棘光环", "AEtq 宁静");
            AddHero("Emoo 月之女祭司", "AEst 侦察", "AHfa 灼热之箭", "AEar 强击光环", "AEsf 群星坠落");
            AddHero("Ewar 守望者", "AEbl 闪烁", "AEfk 刀阵旋风", "AEsh 暗影突袭", "AEsv 复仇之魂");
            AddHero("Nngs 娜迦海巫", "ANfl 叉状闪电", "ANfa 霜冻之箭", "ANms 魔法护盾", "ANto 龙卷风");
            AddHero("Nbrn 黑暗游侠", "ANsi 沉默", "ANba 黑暗之箭", "ANdr 生命吸取", "ANch 符咒");
            AddHero("Npbm 熊猫酒仙", "ANbf 火焰呼吸", "ANdh 醉酒云雾", "ANdb 醉拳", "ANef 火土风暴");
            AddHero("Nbst 兽王", "ANsg 召唤熊", "ANsq 召唤豪猪", "ANsw 召唤战鹰", "ANst 惊吓");
            AddHero("Nplh 深渊魔王", "ANrf 火焰雨", "ANht 恐怖嚎叫", "ANca 分裂攻击", "ANdo 末日审判");
            AddHero("Ntin 地精修补匠", "ANsy 口袋工厂", "ANcs 火箭群", "ANeg 工程学升级", "ANrg 机械地精");
            AddHero("Nfir 火焰领主", "ANso 灵魂燃烧", "ANlm 召唤熔岩爪牙", "ANic 燃灰", "ANvc 火山爆发");
            AddHero("Nalc 地精炼金术士", "ANhs 医疗喷雾", "ANab 酸性炸弹", "ANcr 化学狂暴", "ANtm 点金术");
            // These alternate hero forms get a kind and a name but no ability list; only the id
            // that GetItemIdToMerge folds them onto has one.
            Add(ItemType.Hero, "Edmm 恶魔猎手", "Nrob 地精修补匠", "Nalm 地精炼金术士", "Nal2 地精炼金术士", "Nal3 地精炼金术士");

            // Alternate unit forms such as ucrm and edcm are listed under the same names as the
            // forms they fold onto.
            Add(ItemType.Unit,
                "hpea 农民", "hmil 民兵", "hfoo 步兵", "hkni 骑士", "hrif 火枪手", "hmtm 迫击炮小队", "hgyr 飞行器",
                "hgry 狮鹫骑士", "hmpr 牧师", "hsor 女巫", "hmtt 攻城坦克", "hspt 破法者", "hdhw 龙鹰骑士",
                "opeo 苦工", "ogru 兽族步兵", "ohun 猎头者", "ocat 投石车", "odoc 巫医", "oshm 萨满祭司", "orai 狼骑兵",
                "okod 科多兽", "owyv 双足飞龙", "otbr 巨魔蝙蝠骑士", "otau 牛头人", "ospw 灵魂行者",
                "uaco 侍僧", "ugho 食尸鬼", "ucry 地穴恶魔", "ucrm 地穴恶魔", "ugar 石像鬼", "ugrm 石像鬼", "umtw 绞肉车",
                "unec 亡灵巫师", "uban 女妖", "uabo 憎恶", "uobs 黑曜石雕像", "ubsp 毁灭者", "ufro 冰霜巨龙", "ushd 阴影",
                "ewsp 小精灵", "earc 弓箭手", "esen 女猎手", "ebal 投刃车", "edry 树妖", "edoc 利爪德鲁伊", "edcm 利爪德鲁伊",
                "edot 猛禽德鲁伊", "edtm 猛禽德鲁伊", "ehip 角鹰兽", "ehpr 角鹰骑士", "echm 奇美拉", "emtg 山岭巨人", "efdr 精灵龙",
                "ngsp 地精工兵", "nzep 地精飞艇", "ngir 地精伐木机");

            Add(ItemType.Building,
                "htow 城镇大厅", "hhou 农场", "halt 国王祭坛", "hbar 兵营", "hbla 铁匠铺", "hlum 伐木场", "hwtw 哨塔",
                "harm 车间", "hars 神秘圣地", "hgra 狮鹫笼", "hvlt 神秘藏宝室",
                "ogre 大厅", "oalt 风暴祭坛", "obar 兵营", "ofor 战争磨坊", "otrb 兽族地洞", "obea 兽栏", "osld 灵魂归宿",
                "otto 牛头人图腾", "ovln 巫毒商店", "owtw 了望塔",
                "unpl 大墓地", "uaod 黑暗祭坛", "usep 地穴", "ugrv 坟场", "uzig 通灵塔", "uslh 屠宰场", "utod 诅咒神庙",
                "ubon 埋骨地", "usap 牺牲深渊", "utom 古墓废墟",
                "etol 生命之树", "eate 长者祭坛", "emow 月亮井", "eaom 战争古树", "eaoe 知识古树", "eaow 风之古树",
                "edob 猎手大厅", "etrp 远古守护者", "edos 奇美拉栖木", "eden 奇迹古树");

            Add(ItemType.Upgrade,
                "hkee 主城", "hcas 城堡", "hgtw 防御塔", "hctw 炮塔", "hatw 神秘之塔", "ostr 要塞", "ofrt 堡垒",
                "unp1 亡者大厅", "unp2 黑色城堡", "uzg1 幽魂之塔", "uzg2 蛛魔之塔", "etoa 远古之树", "etoe 永恒之树");

            Add(ItemType.Research,
                "Rhme 钢铁铸剑", "Rhra 黑火药", "Rhar 钢铁装甲", "Rhla 镶钉皮甲", "Rhac 改良石工技术", "Rhde 防御",
                "Rhan 坐骑作战训练", "Rhpt 牧师专家级训练", "Rhst 女巫专家级训练", "Rhri 长管火枪", "Rhlh 改良伐木技术",
                "Rhse 魔法岗哨", "Rhgb 飞行器炸弹", "Rhhb 风暴战锤", "Rhss 控制魔法", "Rhfs 破片榴弹", "Rhrt 火箭弹幕",
                "Rhfc 对空炮机", "Rhcd 迷雾之云", "Rhpm 背包",
                "Rome 精钢近战武器", "Rora 精钢远程武器", "Roar 精钢护甲", "Rwdm 战鼓伤害强化", "Ropg 掠夺", "Robs 野蛮之力",
                "Rows 粉碎伤害强化", "Roen 诱捕", "Rovs 毒矛", "Rowd 巫医专家级训练", "Rost 萨满祭司专家级训练",
                "Rosp 尖刺障碍", "Rorb 加强型防御", "Rotr 巨魔再生", "Rolf 火油瓶", "Rowt 灵魂行者专家级训练",
                "Robk 狂战士升级", "Robf 燃油", "Ropm 背包",
                "Rume 邪恶力量", "Rura 生物攻击", "Ruar 邪恶护甲", "Rucr 生物甲壳", "Ruac 食尸", "Rugf 食尸鬼狂暴",
                "Ruwb 蛛网", "Rusf 石像形态", "Rune 亡灵巫师专家级训练", "Ruba 女妖专家级训练", "Rufb 冰冻吐息",
                "Rusl 骷髅持久术", "Rusm 骷髅精通", "Ruex 发掘尸体", "Rupc 疾病之云", "Rusp 毁灭者形态", "Rubu 钻地",
                "Rupm 背包",
                "Resm 月之力量", "Resw 野性力量", "Rema 月之护甲", "Rerh 强化外皮", "Reuv 夜视能力", "Renb 自然祝福",
                "Resc 哨兵", "Remg 升级月刃", "Reib 强弓", "Remk 箭术", "Redt 猛禽德鲁伊专家级训练",
                "Redc 利爪德鲁伊专家级训练", "Resi 驱除魔法", "Recb 腐蚀吐息", "Reht 角鹰兽训练", "Reeb 利爪之印",
                "Reec 猛禽之印", "Rehs 硬化体肤", "Rers 抗性体肤", "Rews 月井之春", "Repb 锐锋之刃", "Repm 背包");

            Add(ItemType.Item,
                "stwp 回城卷轴", "phea 生命药水", "pman 魔法药水", "pghe 大生命药水", "pgma 大魔法药水", "pres 恢复药水",
                "hslv 医疗剂", "pclr 净化药水", "plcl 小净化药水", "pinv 隐形药水", "pgin 大隐形药水", "pnvl 较小的无敌药水",
                "pnvu 无敌药水", "pspd 速度药水", "pams 抗体药水", "pdiv 神圣药水", "pomn 全知药水", "shea 治疗卷轴",
                "sman 魔法卷轴", "sreg 恢复卷轴", "spro 守护卷轴", "shas 速度卷轴", "srrc 复活卷轴", "sror 野兽卷轴",
                "scul 邪恶军团卷轴", "sand 操作死尸卷轴", "tret 再训练之书", "texp 经验之书", "tgxp 超级经验之书",
                "tdex 敏捷之书", "tint 智力之书", "tstr 力量之书", "tpow 知识之书", "manh 生命手册", "tkno 能量之书",
                "bspd 速度之靴", "cnob 贵族头环", "dust 显影之尘", "skul 献祭头骨", "rnec 巫术妖棍", "moon 月亮石",
                "tsct 象牙塔", "mcri 机械小动物", "ssan 避难权杖", "stel 传送权杖", "ankh 重生十字章", "lure 怪兽诱捕守卫",
                "whwd 治疗守卫", "wswd 岗哨守卫", "spsh 魔法护盾护身符", "sneg 否决权杖", "wneg 否决权杖",
                "silk 蜘蛛丝饰针", "gobm 地精地雷", "tels 地精夜视镜", "hlst 医疗石", "mnst 魔法石", "ofir 火焰之球",
                "olig 闪电之球", "oli2 闪电之球", "ofro 霜冻之球", "ocor 腐蚀之球", "oven 毒液之球", "oslo 减速之球",
                "odef 黑暗之球", "rat3 攻击之爪+3", "rat6 攻击之爪+6", "rat9 攻击之爪+9", "ratc 攻击之爪+12",
                "ratf 攻击之爪+15", "rde0 防护之戒+1", "rde1 防护之戒+2", "rde2 防护之戒+3", "rde3 防护之戒+4",
                "rde4 防护之戒+5", "rlif 恢复指环", "rag1 敏捷便鞋+3", "rin1 智力斗篷+3", "rst1 食人魔手套+3",
                "belv 精灵之靴+6", "bgst 巨人力量腰带+6", "ciri 法师长袍+6", "prvt 生命护身符", "pmna 魔法垂饰",
                "penr 能量垂饰", "gcel 加速手套", "hval 勇气头盔", "hcun 灵巧头巾", "mcou 勇气勋章", "lhst 风暴狮角",
                "afac 阿利亚之笛", "sbch 天灾骨钟", "ajen 古之忍耐姜歌", "kpin 卡嘉长萧", "lgdh 毁灭之角", "clfm 火焰风衣",
                "crys 水晶球", "evtl 闪避护符", "rwiz 艺人面罩", "clsd 影子风衣", "nspi 魔法免疫项链", "sbok 魔法书",
                "brac 神秘腰带", "ward 战歌之鼓", "rhth 卡嘉医疗宝石", "ssil 沉默权杖", "ccmd 统治权杖", "infs 恶魔岩石",
                "fgsk 死亡之书", "fgdg 恶魔雕像", "fgrd 红龙之卵", "fgfh 长钉衣领", "fgrg 岩石印记", "gemt 真视宝石",
                "shar 冰冻碎片", "will 幻象权杖", "wshs 影子权杖", "wcyc 飓风魔杖", "wlsd 闪电之盾魔杖", "woms 法力窃取魔杖",
                "desc 科勒恩的逃脱匕首", "ckng 国王之冠+5", "modt 死亡面罩", "vamp 吸血药水", "rej1 小型恢复药水");
        }

        /// <summary>
        /// The id is the first four characters and the name starts at index 5, so an entry shorter
        /// than five characters makes Substring throw. "hpea 农民" gives the id "hpea" and the name
        /// after the space.
        /// </summary>
        private static void Add(ItemType type, params string[] entries)
        {
            foreach (string entry in entries)
            {
                string id = entry.Substring(0, 4);
                // Dictionary.Add throws on a key that is already present, so each id may appear in
                // only one entry across all calls.
                types.Add(id, type);
                names.Add(id, entry.Substring(5));
            }
        }

        /// <summary>
        /// Example: AddHero("Hamg ...", four abilities) types Hamg as Hero and AHbz, AHwe, AHab and
        /// AHmt as HeroAbility. It then maps each of those four to Hamg and stores Hamg → [AHbz,
        /// AHwe, AHab, AHmt].
        /// </summary>
        private static void AddHero(string hero, params string[] abilities)
        {
            Add(ItemType.Hero, hero);
            // A repeated ability id already throws here in Add, before the reverse links below are
            // written.
            Add(ItemType.HeroAbility, abilities);
            string heroId = hero.Substring(0, 4);
            // The ids are cut out without their names, so the stored array holds only ids.
            string[] ids = new string[abilities.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = abilities[i].Substring(0, 4);
                heroByAbility.Add(ids[i], heroId);
            }
            abilitiesByHero.Add(heroId, ids);
        }
    }
}
