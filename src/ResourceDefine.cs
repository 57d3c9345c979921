/// <summary>
/// Holds the relative resource and config paths that the rest of the program combines with asset
/// names, all as static members, so no instance is needed. Paths that do not vary by language are
/// plain static fields with fixed initial values. Every language-dependent folder and every
/// XMLPATH_ file path is instead a static property with a private setter, and each stays null until
/// InitResourcePath runs. InitResourcePath builds the per-language folders from the string form of
/// Language.LanguageVersion and then calls InitXmlPath, which builds each config file path on top
/// of XMLPath or PropPackPath. Callers must run InitResourcePath before reading any property, and
/// run it again if the language changes.
/// </summary>
public class ResourceDefine
{
    #region ReadOnly string 读取的绝对路径
    /// <summary>
    /// The animation info folder sits directly under Config/ with no language segment. It is the
    /// same whatever Language.LanguageVersion holds, and it can be read before InitResourcePath has
    /// run.
    /// </summary>
    public static string ModelActionInfoPath = "Config/AnimationInfos/";
    #endregion
    #region String 常量
    /// <summary>
    /// Private root for photo-style textures. Only InitResourcePath reads it, where it is the first
    /// piece of the icon and portrait folders, followed by the language string and a sub-folder
    /// piece.
    /// </summary>
    private const string TexturesPhotoPath = "Textures/Photo/";
    /// <summary>
    /// Public root for interface textures, also used inside InitResourcePath as the first piece of
    /// UITexPath and the other interface texture folders. Because it is a const, code elsewhere
    /// that reads it gets the value fixed when that code was compiled.
    /// </summary>
    public const string TexturesInterfacePath = "Textures/Interface/";
    #endregion
    #region String 路径
    /// <summary>
    /// The fields in this region carry no language segment. Nothing in this class reassigns them,
    /// so within this class they keep these values from type initialization on, independent of
    /// InitResourcePath.
    /// </summary>
    public static string ObjectPath = "Prefabs/Map/Role/";
    public static string NPCPath = "Prefabs/Map/NPC/";
    /// <summary>
    /// ModelPath is the shared Prefabs/Map/ root. The Role, NPC, Other, Weapon, Pet, Login and
    /// CreatRole fields around it all begin with this same text, so a change to this root has to be
    /// repeated in each of them by hand.
    /// </summary>
    public static string ModelPath = "Prefabs/Map/";
    public static string OtherPath = "Prefabs/Map/Other/";
    public static string WeaponPath = "Prefabs/Map/Weapon/";
    public static string PetModelPath = "Prefabs/Map/Pet/";
    public static string LoginModelPath = "Prefabs/Map/Login/";
    /// <summary>
    /// The character-creation prefabs and lightmaps live in two sibling folders under
    /// Prefabs/Map/CreatRole/. This field and the next must change together if that folder moves.
    /// </summary>
    public static string CreatRoleModelPath = "Prefabs/Map/CreatRole/Prefabs/";
    public static string CreatRoleLightPath = "Prefabs/Map/CreatRole/Lightmap/";
    /// <summary>
    /// PrefabPath is the bare Prefabs/ root. Every other field in this region except MoviesPath
    /// begins with it.
    /// </summary>
    public static string PrefabPath = "Prefabs/";
    /// <summary>
    /// EffectsPath is the skill-effect folder, and EffectSkillOtherPath below is its Other/
    /// sub-folder. An asset in the second is therefore also reachable from the first by putting
    /// Other/ before its name.
    /// </summary>
    public static string EffectsPath = "Prefabs/Effect/skill/";
    public static string EffectsModelPath = "Prefabs/Effect/Model/";
    public static string Character = "Prefabs/Effect/Character/";
    public static string NpcEffectPath = "Prefabs/Effect/NPC/";
    public static string ModelEffectPath = "Prefabs/Effect/ModelEffect/";
    public static string EffectSkillOtherPath = "Prefabs/Effect/skill/Other/";
    /// <summary>
    /// MoviesPath starts at Movies/ rather than Prefabs/. It is the one path in this region outside
    /// the PrefabPath root.
    /// </summary>
    public static string MoviesPath = "Movies/Prefabs/";
    #endregion

    #region String XMLPath
    /// <summary>
    /// Each XMLPATH_ property holds a config path with no file extension, built by InitXmlPath from
    /// XMLPath or PropPackPath plus a file name. Before that call every one of them is null, since
    /// an unset string auto-property defaults to null. The private setters mean only this class can
    /// assign them.
    /// </summary>
    public static string XMLPATH_QUEST { get; private set; }
    public static string XMLPATH_PET_GROUP { get; private set; }
    public static string XMLPATH_PET_MAIN { get; private set; }
    public static string XMLPATH_PET_RELIFE_SKILLBOOKWITHSKILLID { get; private set; }
    public static string XMLPATH_RIDE_SKILL_QUALITY { get; private set; }
    public static string XMLPATH_EQU_BATTLE_ABILITY { get; private set; }
    public static string XMLPATH_WORLDTOWER { get; private set; }
    public static string XMLPATH_WORLDTOWERAUTO { get; private set; }
    public static string XMLPATH_PASSIVE_SKILL { get; private set; }
    public static string XMLPATH_CITTA_LEVEL_COST_CONFIG { get; private set; }
    public static string XMLPATH_BUFFERCLIENT { get; private set; }
    public static string XMLPATH_LEGEND_GOD { get; private set; }
    public static string XMLPATH_LEGEND_SCENE_BAN { get; private set; }
    public static string XMLPATH_PETTREASUREHUNT { get; private set; }
    public static string XMLPATH_GUILD_BUILDING_DEVIL_CONFIG { get; private set; }
    public static string XMLPATH_GUILD_BUILD_COMMON { get; private set; }
    public static string XMLPATH_GLORY_LEVEL_PROP { get; private set; }
    public static string XMLPATH_GLORYAURACONFIG { get; private set; }
    public static string XMLPATH_GVGPERSONREWARD { get; private set; }
    public static string XMLPATH_LEAGUE_TIME_CONFIGXML { get; private set; }
    public static string XMLPATH_LEAGUE_CONDITION { get; private set; }
    public static string XMLPATH_LEAGUE_AWARD { get; private set; }
    public static string XMLPATH_PETSECRET_AWARD { get; private set; }
    public static string XMLPATH_GUILD_DEFEND_TOWER_REC { get; private set; }
    public static string XMLPATH_POWERTEST { get; private set; }
    public static string XMLPATH_PUBLIC_OFFICE_MEDALS_CONFIG { get; private set; }
    public static string XMLPATH_PUBLIC_OFFICE_REWARDS { get; private set; }
    public static string XMLPATH_RANKCONFIG { get; private set; }
    public static string XMLPATH_EQUIP_FORGING { get; private set; }
    public static string XMLPATH_REDEQUIP_CHANGE_SOUL { get; private set; }
    public static string XMLPATH_REDEQUIP_STAR { get; private set; }
    public static string XMLPATH_EQUIP_STRENGTHEN { get; private set; }
    public static string XMLPATH_EQUIP_CLIENT { get; private set; }
    /// <summary>
    /// Unlike most of its neighbours, this property is built on PropPackPath, so it points into the
    /// PropPack sub-folder rather than the language config folder itself.
    /// </summary>
    public static string XMLPATH_LEVELPROP { get; private set; }
    public static string XMLPATH_MAPPROPERTY { get; private set; }
    public static string XMLPATH_MODELBATCHCONFIG { get; private set; }
    public static string XMLPATH_EFFECTBATCHCONFIG { get; private set; }
    public static string XMLPATH_FUWENLEVEL { get; private set; }
    public static string XMLPATH_FUWENSOUL { get; private set; }
    public static string XMLPATH_FUWENSOULLEVEL { get; private set; }
    public static string XMLPATH_WINGSTRENGTHEN { get; private set; }
    public static string XMLPATH_WINGPENETRATION { get; private set; }
    public static string XMLPATH_WINGMAIN { get; private set; }
    public static string XMLPATH_DAILY_ACTIVITY { get; private set; }
    public static string XMLPATH_AWARD { get; private set; }
    public static string XMLPATH_QUESTEFFECT { get; private set; }
    public static string XMLPATH_DIALOGUE { get; private set; }
    public static string XMLPATH_QUEST_GUILD { get; private set; }
    public static string XMLPATH_NPC_SCENE { get; private set; }
    public static string XMLPATH_SCENECONFIG { get; private set; }
    public static string XMLPATH_EQUIP_BAPTISE_FASHU_PROPNAME_CONFIG { get; private set; }
    public static string XMLPATH_EQUIP_BAPTISE_EQUIPINDEX_STRENGLEVEL_CONFIG { get; private set; }
    public static string XMLPATH_XMLPathRange { get; private set; }
    public static string XMLPATH_EQUIP_BAPTISE_GROWTH_RANGE_CONFIG { get; private set; }
    public static string XMLPATH_EQUIP_EXTREME_BAPTISE_ADD_CONSUME_CONFIG { get; private set; }
    public static string XMLPATH_EQUIP_SENIOR_BAPTISE_ADD_CONSUME_CONFIG { get; private set; }
    /// <summary>
    /// Most properties from here to XMLPATH_RIDE_ATTRIBUTE_PACK are built on PropPackPath, except
    /// the inscription entries. The folder is chosen per entry in InitXmlPath and does not follow
    /// the _PACK suffix: XMLPATH_TALISMAN_LEVEL_MODIFY_PACK and XMLPATH_SOUL_BASE_PACK, for
    /// example, are built on XMLPath.
    /// </summary>
    public static string XMLPATH_RIDE_STAR_PACK { get; private set; }
    public static string XMLPATH_LEGEND_GOD_PACK { get; private set; }
    public static string XMLPATH_TALISMAN_PACK { get; private set; }
    public static string XMLPATH_LEGEND_SHOW_PROP_BASE_PACK { get; private set; }
    public static string XMLPATH_XUEMAI_PACK { get; private set; }
    public static string XMLPATH_PETGROUP_PACKAGE { get; private set; }
    public static string XMLPATH_FASHION_BASE_PACK { get; private set; }
    public static string XMLPATH_FASHION_PHANTOM_PACK { get; private set; }
    public static string XMLPATH_FUWEN_PROPTERY_PACK { get; private set; }
    public static string XMLPATH_INSCRIPTION_PROPTERY_PACK { get; private set; }
    public static string XMLPATH_INSCRIPTION { get; private set; }
    public static string XMLPATH_INSCRIPTION_SUIT_OPEN { get; private set; }
    public static string XMLPATH_INSCRIPTION_STRENGTHEN { get; private set; }
    public static string XMLPATH_INSCRIPTION_ADDGROWPACK { get; private set; }
    public static string XMLPATH_INSCRIPTION_SUIT { get; private set; }
    public static string XMLPATH_WING_PROPTERY_PACK { get; private set; }
    public static string XMLPATH_ROLE_BATTLE_ABILITY { get; private set; }
    public static string XMLPATH_PET_FIGHT_PACKAGE { get; private set; }
    public static string XMLPATH_PET_ADD_PACKAGE { get; private set; }
    public static string XMLPATH_SKILLDESCPACK { get; private set; }
    public static string XMLPATH_EQUIPSTRENGTHENPACK { get; private set; }
    public static string XMLPATH_EQUIP_MODIFYMAP_REC { get; private set; }
    public static string XMLPATH_EQUIPMODIFYPACK { get; private set; }
    public static string XMLPATH_EQUIPADDPACK { get; private set; }
    public static string XMLPATH_REDEQUIP_STAR_PACK { get; private set; }
    public static string XMLPATH_EQUIPBASEPACK { get; private set; }
    public static string XMLPATH_SOULBASEPACK { get; private set; }
    public static string XMLPATH_JEWELBASEPACK { get; private set; }
    public static string XMLPATH_RIDE_ATTRIBUTE_PACK { get; private set; }
    public static string XMLPATH_GODPROPDEFINED { get; private set; }
    public static string XMLPATH_PET_LEVEL { get; private set; }
    public static string XMLPATH_PET_ORDER { get; private set; }
    public static string XMLPATH_PET_REBIRTH_MAIN { get; private set; }
    public static string XMLPATH_PET_REBIRTH_SKILL { get; private set; }
    public static string XMLPATH_PET_REBIRTH_SURFACE { get; private set; }
    public static string XMLPATH_PET_SKILL { get; private set; }
    public static string XMLPATH_PET_STAR { get; private set; }
    public static string XMLPATH_PETSKILLINFO { get; private set; }
    public static string XMLPATH_NPC_CLIENT { get; private set; }
    public static string XMLPATH_FUNC_NPC_CLIENT { get; private set; }
    public static string XMLPATH_TRAP_NPC_CLIENT { get; private set; }
    public static string XMLPATH_RIDE_QUALITY { get; private set; }
    public static string XMLPATH_RIDE_SKILL { get; private set; }
    public static string XMLPATH_RIDE { get; private set; }
    public static string XMLPATH_SCENEIDCOMPARISION { get; private set; }
    public static string XMLPATH_NATIONBOUND { get; private set; }
    public static string XMLPATH_NATIONSCENE { get; private set; }
    public static string XMLPATH_REGIONBOUND { get; private set; }
    public static string XMLPATH_MAPCOLLISION { get; private set; }
    public static string XMLPATH_LINK { get; private set; }
    public static string XMLPATH_LEGENDGODBASEINFO { get; private set; }
    public static string XMLPATH_LEGENDGODCLIENTINFO { get; private set; }
    public static string XMLPATH_LEGEND_GOD_LEVEL { get; private set; }
    public static string XMLPATH_LEGEND_GOD_ORDER { get; private set; }
    public static string XMLPATH_LEGEND_GOD_MATRIX_LOCK { get; private set; }
    public static string XMLPATH_LEGEND_GOD_MATRIX_GOD { get; private set; }
    public static string XMLPATH_LEGEND_GOD_MATRIX_ORDER { get; private set; }
    public static string XMLPATH_JEWEL { get; private set; }
    public static string XMLPATH_FASHION { get; private set; }
    public static string XMLPATH_CHARACTER_APPEARANCE { get; private set; }
    public static string XMLPATH_FASHION_PHANTOM { get; private set; }
    public static string XMLPATH_PARTITEMCLIENT { get; private set; }
    public static string XMLPATH_ITEMCLIENT_SCRIPTINFO { get; private set; }
    public static string XMLPATH_PLAYEFFECT { get; private set; }
    public static string XMLPATH_SOUL { get; private set; }
    public static string XMLPATH_SOUNDS { get; private set; }
    public static string XMLPATH_DESIGNATION { get; private set; }
    public static string XMLPATH_RIDE_STAR { get; private set; }
    public static string XMLPATH_ITEMBTN { get; private set; }
    public static string XMLPATH_GAMECONFIG { get; private set; }
    public static string XMLPATH_TALISMAN_LEVEL { get; private set; }
    public static string XMLPATH_TALISMAN_LEVEL_MODIFY_PACK { get; private set; }
    public static string XMLPATH_TALISMAN_STAR_LEVEL { get; private set; }
    public static string XMLPATH_TALISMAN_STAR_MODIFY_PACK { get; private set; }
    public static string XMLPATH_GUIDELEVEL { get; private set; }
    public static string XMLPATH_GAMECENTERACHIEVEMENTDATA { get; private set; }
    public static string XMLPATH_EFFECTS { get; private set; }
    public static string XMLPATH_SKILL { get; private set; }
    public static string XMLPATH_ACHIEVEMENT_AWARD { get; private set; }
    public static string XMLPATH_RIDE_EQUIP_COLOR_STAR { get; private set; }
    public static string XMLPATH_SOUL_FACADE { get; private set; }
    public static string XMLPATH_SUIT_SKILL { get; private set; }
    public static string XMLPATH_CROSS_BOSS_TEAM_SPECIALSKILL { get; private set; }
    public static string XMLPATH_GUILD_BOSS_INFO { get; private set; }
    public static string XMLPATH_GUILD_BOSS_PROGRESS { get; private set; }
    public static string XMLPATH_GUILD_BATTLE_MONSTER { get; private set; }
    public static string XMLPATH_GUILD_BOSS_AWARD { get; private set; }
    public static string XMLPATH_GUILD_STATUE_CONFING { get; private set; }
    public static string XMLPATH_PLANCTNPAY { get; private set; }
    public static string XMLPATH_autobroadcast { get; private set; }
    public static string XMLPATH_CROSSREOURCEWAR_NPCINFO { get; private set; }
    public static string XMLPATH_CROSSREOURCEWAR_BUFFCONFIG { get; private set; }
    public static string XMLPATH_ONEONONESVSLEVEL { get; private set; }
    public static string XMLPATH_CROSSSERVERFIGHTAWARD { get; private set; }
    public static string XMLPATH_CROSSSERVERFIGHTICON { get; private set; }
    public static string XMLPATH_UNITLEAGUETIME { get; private set; }
    public static string XMLPATH_CORSSSERVERFIGHTSTATUE { get; private set; }
    public static string XMLPATH_SOUL_BASE_PACK { get; private set; }
    public static string XMLPATH_SOULSKILL_BASE_PACK { get; private set; }
    public static string XMLPATH_SOULEXTRA_BASE_PACK { get; private set; }
    public static string XMLPATH_SoulAdd_base_pack { get; private set; }
    public static string XMLPATH_LEGEND_GOD_EXTRACT { get; private set; }
    /// <summary>
    /// This property and the next differ by one underscore but point into different roots with
    /// different file names. The BASE_PACK one uses PropPackPath and the BASEPACK one uses XMLPath.
    /// </summary>
    public static string XMLPATH_LEGEND_GOD_QUENCHING_BASE_PACK { get; private set; }
    public static string XMLPATH_LEGEND_GOD_QUENCHING_BASEPACK { get; private set; }
    public static string XMLPATH_WING_FLY_UP { get; private set; }
    public static string XMLPATH_WING_FLY_UP_WingidUpgradeInfo { get; private set; }
    public static string XMLPATH_WING_FLY_UP_immortal_devil_pack { get; private set; }
    public static string XMLPATH_WING_FLY_UP_WingidStampActive { get; private set; }
    public static string XMLPATH_preEffectMode { get; private set; }
    public static string XMLPATH_shouchongmodel { get; private set; }
    public static string XMLPATH_jinyong { get; private set; }
    #endregion

    #region String VersionPath 不同语言版本读取的相对路径
    /// <summary>
    /// Per-language folders follow. Each stays null until InitResourcePath assigns it, and each
    /// embeds the string form of Language.LanguageVersion as one path piece, so switching language
    /// switches every folder at once.
    /// </summary>
    public static string LanguagePath { get; private set; }
    public static string UIPath { get; private set; }
    /// <summary>
    /// UI effects get their own per-language folder under Prefabs/Effect/UI/. This keeps them
    /// separate from the fixed skill-effect folders above, which have no language segment.
    /// </summary>
    public static string UIEffectPath { get; private set; }

    public static string UITexPath { get; private set; }
    public static string SecretTextures { get; private set; }
    public static string CrossFightTextures { get; private set; }
    public static string AchieticsPath { get; private set; }
    public static string MapTexPath { get; private set; }
    /// <summary>
    /// XMLPath and PropPackPath are the two roots InitXmlPath builds on. Both must hold their
    /// values before that method runs, or the XMLPATH_ properties would be built from null.
    /// </summary>
    public static string XMLPath { get; private set; }
    /// <summary>
    /// PropPackPath is built from the same Config/ root and language string as XMLPath, with
    /// /PropPack/ as its final piece in place of a bare slash.
    /// </summary>
    public static string PropPackPath { get; private set; }
    /// <summary>
    /// UIAtlas is a per-language folder under Prefabs/UIAtlas/. Atlases therefore change with the
    /// language in the same way as the UI prefabs in UIPath.
    /// </summary>
    public static string UIAtlas { get; private set; }
    public static string UIBGTexPath { get; private set; }
    public static string ArmyLiftTextures { get; private set; }
    public static string IconEquipPath { get; private set; }
    public static string IconHaloSkillPath { get; private set; }
    public static string IconItemPath { get; private set; }
    public static string AchievementIconPath { get; private set; }
    public static string IconRoleHeadPath { get; private set; }
    public static string IconCrossServerFightTeamPath { get; private set; }
    public static string IconMonsterHeadPath { get; private set; }
    public static string IconHalfPicPath { get; private set; }
    public static string IconRidePath { get; private set; }
    public static string IconPetPath { get; private set; }
    public static string PetSkillIconPath { get; private set; }
    public static string OfficialSkillIconPath { get; private set; }
    public static string WingSkillIconPath { get; private set; }
    public static string BloodSkillIconPath { get; private set; }
    public static string IconPeteadPath { get; private set; }
    /// <summary>
    /// skillSelectFrame is the only entry in this region whose last builder piece has no trailing
    /// slash. Appending a file name to it would not insert a separator the way it does for the
    /// folders around it.
    /// </summary>
    public static string skillSelectFrame { get; private set; }
    public static string IconPeteadPath_ReLife { get; private set; }
    public static string horseSkillIconPath { get; private set; }
    public static string godSkillIconPath { get; private set; }
    public static string interfaceSkillPath { get; private set; }
    public static string interfaceSkillPhantomPath { get; private set; }
    #endregion

    /// <summary>
    /// Builds every language-dependent folder from the current Language.LanguageVersion, then fills
    /// all XMLPATH_ properties. Each call to UtilTools.StringBuilder here receives a root, the
    /// language string and a suffix, in that order. Calling this again after the language changes
    /// reassigns every property. Any string a caller copied earlier keeps the old language, because
    /// strings are immutable.
    /// </summary>
    public static void InitResourcePath()
    {
        // Worked example of the argument order, supposing the language string were EN.
        // LanguagePath gets the pieces Language/, EN and /, and PropPackPath gets Config/, EN and
        // /PropPack/.
        LanguagePath = UtilTools.StringBuilder("Language/", Language.LanguageVersion.ToString(), "/");
        UIPath = UtilTools.StringBuilder("Prefabs/UI/", Language.LanguageVersion.ToString(), "/");
        UIEffectPath = UtilTools.StringBuilder("Prefabs/Effect/UI/", Language.LanguageVersion.ToString(), "/");
        // The interface texture folders from here to MapTexPath take TexturesInterfacePath and the
        // language string as their first two pieces, the same as UITexPath. They differ from it
        // only in the final piece, such as /Secret/ or /Maps/.
        UITexPath = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/");
        SecretTextures = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/Secret/");
        CrossFightTextures = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/CrossServer/");
        AchieticsPath = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/Achietics/");
        MapTexPath = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/Maps/");
        // XMLPath has to be assigned before InitXmlPath runs at the end of this method. Moving
        // that call above this line would hand InitXmlPath a null root for nearly every config
        // path.
        XMLPath = UtilTools.StringBuilder("Config/", Language.LanguageVersion.ToString(), "/");
        // PropPackPath is the second root InitXmlPath needs, so it too must be assigned before
        // that call.
        PropPackPath = UtilTools.StringBuilder("Config/", Language.LanguageVersion.ToString(), "/PropPack/");
        UIAtlas = UtilTools.StringBuilder("Prefabs/UIAtlas/", Language.LanguageVersion.ToString(), "/");
        UIBGTexPath = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/BackGrounds/");
        // The icon and portrait folders from here on use the private TexturesPhotoPath root
        // instead of TexturesInterfacePath. When adding a folder, the first argument is what
        // decides which texture tree it lands in.
        ArmyLiftTextures = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/ArmyLife/");
        IconEquipPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/Equip/");
        IconHaloSkillPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/Guild/");
        IconItemPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/Item/");
        AchievementIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/Achievement/");
        // The role, team-border and monster head folders all have /HeadPic/ at the start of their
        // final piece and differ after it. IconPeteadPath and IconPeteadPath_ReLife below also
        // start with /HeadPic/PetHead/, and the ReLife one extends that piece further.
        IconRoleHeadPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HeadPic/RoleHeard/");
        IconCrossServerFightTeamPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HeadPic/Border/");
        IconMonsterHeadPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HeadPic/MonestHeard/");
        IconHalfPicPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HalfPic/");
        IconRidePath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/RidePic/");
        IconPetPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/PetHeadPic/");
        PetSkillIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/PetSkill/");
        OfficialSkillIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/OfficialSkill/");
        WingSkillIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/WingSkill/");
        BloodSkillIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/BloodSkill/");
        IconPeteadPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HeadPic/PetHead/");
        // Besides UIPath, this is the only builder call here that uses the Prefabs/UI/ root. It is
        // also the only one whose last piece ends without a slash.
        skillSelectFrame = UtilTools.StringBuilder("Prefabs/UI/", Language.LanguageVersion.ToString(), "/SkillSelect");
        IconPeteadPath_ReLife = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HeadPic/PetHead/ReLifePetHead/");
        horseSkillIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/HorseSkill/");
        godSkillIconPath = UtilTools.StringBuilder(TexturesPhotoPath, Language.LanguageVersion.ToString(), "/GodSkill/");
        // These two interface skill folders go back to TexturesInterfacePath. The phantom one's
        // final piece is the plain one's /Skill/ followed by Phantom/.
        interfaceSkillPath = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/Skill/");
        interfaceSkillPhantomPath = UtilTools.StringBuilder(TexturesInterfacePath, Language.LanguageVersion.ToString(), "/Skill/Phantom/");

        // This call comes last because InitXmlPath reads XMLPath and PropPackPath, which are only
        // assigned above. No other place in this class calls it, so the XMLPATH_ properties are
        // refreshed only together with the language folders.
        InitXmlPath();
    }

    /// <summary>
    /// Fills every XMLPATH_ property by passing XMLPath or PropPackPath plus a file name with no
    /// extension to UtilTools.StringBuilder. It has no guard of its own and relies on
    /// InitResourcePath having assigned both roots just before the call. The statements only read
    /// those two roots and never each other's results, so their order within this method does not
    /// matter.
    /// </summary>
    static void InitXmlPath()
    {
        // Worked example: XMLPath already holds the Config/ root, the language string and a slash.
        // This call passes that whole value and quest as its two pieces, naming the quest file
        // inside the language config folder.
        XMLPATH_QUEST = UtilTools.StringBuilder(XMLPath, "quest");
        XMLPATH_PET_GROUP = UtilTools.StringBuilder(XMLPath, "pet_group");
        XMLPATH_PET_MAIN = UtilTools.StringBuilder(XMLPath, "pet_main");
        XMLPATH_PET_RELIFE_SKILLBOOKWITHSKILLID = UtilTools.StringBuilder(XMLPath, "pet_relife_skillbookWithSkillId");
        XMLPATH_RIDE_SKILL_QUALITY = UtilTools.StringBuilder(XMLPath, "ride_skill_quality");
        XMLPATH_EQU_BATTLE_ABILITY = UtilTools.StringBuilder(XMLPath, "equ_battle_ability");
        XMLPATH_WORLDTOWER = UtilTools.StringBuilder(XMLPath, "WorldTower");
        XMLPATH_WORLDTOWERAUTO = UtilTools.StringBuilder(XMLPath, "WorldTowerAuto");
        XMLPATH_PASSIVE_SKILL = UtilTools.StringBuilder(XMLPath, "passive_skill");
        XMLPATH_CITTA_LEVEL_COST_CONFIG = UtilTools.StringBuilder(XMLPath, "citta_level_cost_config");
        XMLPATH_BUFFERCLIENT = UtilTools.StringBuilder(XMLPath, "BufferClient");
        XMLPATH_LEGEND_GOD = UtilTools.StringBuilder(XMLPath, "legend_god");
        XMLPATH_LEGEND_SCENE_BAN = UtilTools.StringBuilder(XMLPath, "legend_scene_ban");
        XMLPATH_PETTREASUREHUNT = UtilTools.StringBuilder(XMLPath, "PetTreasureHunt");
        XMLPATH_GUILD_BUILDING_DEVIL_CONFIG = UtilTools.StringBuilder(XMLPath, "guild_building_devil_config");
        XMLPATH_GUILD_BUILD_COMMON = UtilTools.StringBuilder(XMLPath, "guild_build_common");
        XMLPATH_GLORY_LEVEL_PROP = UtilTools.StringBuilder(XMLPath, "glory_level_prop");
        XMLPATH_GLORYAURACONFIG = UtilTools.StringBuilder(XMLPath, "GloryAuraConfig");
        XMLPATH_GVGPERSONREWARD = UtilTools.StringBuilder(XMLPath, "GVGPersonReward");
        XMLPATH_LEAGUE_TIME_CONFIGXML = UtilTools.StringBuilder(XMLPath, "league_time_config");
        XMLPATH_LEAGUE_CONDITION = UtilTools.StringBuilder(XMLPath, "league_condition");
        XMLPATH_LEAGUE_AWARD = UtilTools.StringBuilder(XMLPath, "league_award");
        XMLPATH_PETSECRET_AWARD = UtilTools.StringBuilder(XMLPath, "PetSecretAwardPreview");
        XMLPATH_GUILD_DEFEND_TOWER_REC = UtilTools.StringBuilder(XMLPath, "guild_defend_tower_rec");
        XMLPATH_POWERTEST = UtilTools.StringBuilder(XMLPath, "PowerTest");
        XMLPATH_PUBLIC_OFFICE_MEDALS_CONFIG = UtilTools.StringBuilder(XMLPath, "public_office_medals_config");
        XMLPATH_PUBLIC_OFFICE_REWARDS = UtilTools.StringBuilder(XMLPath, "public_office_rewards");
        XMLPATH_RANKCONFIG = UtilTools.StringBuilder(XMLPath, "RankConfig");
        XMLPATH_EQUIP_FORGING = UtilTools.StringBuilder(XMLPath, "equip_forging");
        XMLPATH_REDEQUIP_CHANGE_SOUL = UtilTools.StringBuilder(XMLPath, "redequip_change_soul");
        XMLPATH_REDEQUIP_STAR = UtilTools.StringBuilder(XMLPath, "redequip_star");
        XMLPATH_EQUIP_STRENGTHEN = UtilTools.StringBuilder(XMLPath, "equip_strengthen");
        // Unlike the lines around it, this one uses PropPackPath. The level property path
        // therefore points into the PropPack sub-folder rather than the config folder itself.
        XMLPATH_LEVELPROP = UtilTools.StringBuilder(PropPackPath, "levelprop");
        XMLPATH_MAPPROPERTY = UtilTools.StringBuilder(XMLPath, "MapProperty");
        XMLPATH_MODELBATCHCONFIG = UtilTools.StringBuilder(XMLPath, "ModelBatchConfig");
        XMLPATH_EFFECTBATCHCONFIG = UtilTools.StringBuilder(XMLPath, "EffectBatchConfig");
        XMLPATH_FUWENLEVEL = UtilTools.StringBuilder(XMLPath, "FuwenLevel");
        XMLPATH_FUWENSOUL = UtilTools.StringBuilder(XMLPath, "FuwenSoul");
        XMLPATH_FUWENSOULLEVEL = UtilTools.StringBuilder(XMLPath, "FuwenSoulLevel");
        XMLPATH_WINGSTRENGTHEN = UtilTools.StringBuilder(XMLPath, "WingStrengthen");
        XMLPATH_WINGPENETRATION = UtilTools.StringBuilder(XMLPath, "WingPenetration");
        XMLPATH_WINGMAIN = UtilTools.StringBuilder(XMLPath, "WingMain");
        XMLPATH_DAILY_ACTIVITY = UtilTools.StringBuilder(XMLPath, "daily_activity");
        XMLPATH_AWARD = UtilTools.StringBuilder(XMLPath, "award");
        XMLPATH_QUESTEFFECT = UtilTools.StringBuilder(XMLPath, "questeffect");
        XMLPATH_DIALOGUE = UtilTools.StringBuilder(XMLPath, "Dialogue");
        XMLPATH_QUEST_GUILD = UtilTools.StringBuilder(XMLPath, "quest_guild");
        XMLPATH_NPC_SCENE = UtilTools.StringBuilder(XMLPath, "npc_scene");
        XMLPATH_SCENECONFIG = UtilTools.StringBuilder(XMLPath, "SceneConfig");
        XMLPATH_EQUIP_BAPTISE_FASHU_PROPNAME_CONFIG = UtilTools.StringBuilder(XMLPath, "equip_baptise_fashu_propname_config");
        XMLPATH_EQUIP_BAPTISE_EQUIPINDEX_STRENGLEVEL_CONFIG = UtilTools.StringBuilder(XMLPath, "equip_baptise_equipindex_strenglevel_config");
        XMLPATH_XMLPathRange = UtilTools.StringBuilder(XMLPath, "equip_baptise_growth_range_config");
        XMLPATH_EQUIP_BAPTISE_GROWTH_RANGE_CONFIG = UtilTools.StringBuilder(XMLPath, "equip_baptise_range_config");
        XMLPATH_EQUIP_EXTREME_BAPTISE_ADD_CONSUME_CONFIG = UtilTools.StringBuilder(XMLPath, "equip_extreme_baptise_add_consume_config");
        XMLPATH_EQUIP_SENIOR_BAPTISE_ADD_CONSUME_CONFIG = UtilTools.StringBuilder(XMLPath, "equip_senior_baptise_add_consume_config");

        // From here to XMLPATH_SoulAdd_base_pack most entries use PropPackPath. The five
        // inscription entries from XMLPATH_INSCRIPTION through XMLPATH_INSCRIPTION_SUIT are the
        // exception and use XMLPath.
        XMLPATH_RIDE_STAR_PACK = UtilTools.StringBuilder(PropPackPath, "ride_star_pack");
        XMLPATH_LEGEND_GOD_PACK = UtilTools.StringBuilder(PropPackPath, "legend_god_pack");
        XMLPATH_TALISMAN_PACK = UtilTools.StringBuilder(PropPackPath, "talisman_pack");
        XMLPATH_LEGEND_SHOW_PROP_BASE_PACK = UtilTools.StringBuilder(PropPackPath, "legend_show_prop_base_pack");
        XMLPATH_XUEMAI_PACK = UtilTools.StringBuilder(PropPackPath, "xuemai_pack");
        XMLPATH_PETGROUP_PACKAGE = UtilTools.StringBuilder(PropPackPath, "PetGroup_package");
        XMLPATH_FASHION_BASE_PACK = UtilTools.StringBuilder(PropPackPath, "fashion_base_pack");
        XMLPATH_FASHION_PHANTOM_PACK = UtilTools.StringBuilder(PropPackPath, "fashion_phantom_pack");
        XMLPATH_FUWEN_PROPTERY_PACK = UtilTools.StringBuilder(PropPackPath, "fuwen_proptery_pack");
        XMLPATH_INSCRIPTION_PROPTERY_PACK = UtilTools.StringBuilder(PropPackPath, "Inscription_pack");
        // The inscription table and its suit, strengthen and grow-pack tables are read from the
        // language config folder, while the inscription property pack just above comes from
        // PropPackPath.
        XMLPATH_INSCRIPTION = UtilTools.StringBuilder(XMLPath, "Inscription");
        XMLPATH_INSCRIPTION_SUIT_OPEN = UtilTools.StringBuilder(XMLPath, "open_suit_consume");
        XMLPATH_INSCRIPTION_STRENGTHEN = UtilTools.StringBuilder(XMLPath, "strength_config");
        XMLPATH_INSCRIPTION_ADDGROWPACK = UtilTools.StringBuilder(XMLPath, "add_grow_pack");
        XMLPATH_INSCRIPTION_SUIT = UtilTools.StringBuilder(XMLPath, "inscription_suit");
        // Back to PropPackPath for the wing, role, pet, skill-description, equipment, soul, jewel
        // and ride packs, ending with XMLPATH_SoulAdd_base_pack.
        XMLPATH_WING_PROPTERY_PACK = UtilTools.StringBuilder(PropPackPath, "wing_proptery_pack");
        XMLPATH_ROLE_BATTLE_ABILITY = UtilTools.StringBuilder(PropPackPath, "role_battle_ability");
        XMLPATH_PET_FIGHT_PACKAGE = UtilTools.StringBuilder(PropPackPath, "pet_fight_package");
        XMLPATH_PET_ADD_PACKAGE = UtilTools.StringBuilder(PropPackPath, "pet_add_package");
        XMLPATH_SKILLDESCPACK = UtilTools.StringBuilder(PropPackPath, "SkillDescPack");
        XMLPATH_EQUIPSTRENGTHENPACK = UtilTools.StringBuilder(PropPackPath, "EquipStrengthenPack");
        XMLPATH_EQUIP_MODIFYMAP_REC = UtilTools.StringBuilder(PropPackPath, "equip_modifymap_rec");
        XMLPATH_EQUIPMODIFYPACK = UtilTools.StringBuilder(PropPackPath, "EquipmodifyPack");
        XMLPATH_EQUIPADDPACK = UtilTools.StringBuilder(PropPackPath, "EquipAddPack");
        XMLPATH_REDEQUIP_STAR_PACK = UtilTools.StringBuilder(PropPackPath, "redequip_star_pack");
        XMLPATH_EQUIPBASEPACK = UtilTools.StringBuilder(PropPackPath, "EquipBasePack");
        XMLPATH_SOULBASEPACK = UtilTools.StringBuilder(PropPackPath, "SoulBasePack");
        XMLPATH_JEWELBASEPACK = UtilTools.StringBuilder(PropPackPath, "JewelBasePack");
        XMLPATH_RIDE_ATTRIBUTE_PACK = UtilTools.StringBuilder(PropPackPath, "ride_attribute_pack");
        XMLPATH_SoulAdd_base_pack = UtilTools.StringBuilder(PropPackPath, "SoulAdd_base_pack");
        // From here through the legend-god entries every path uses XMLPath except
        // XMLPATH_LEGEND_GOD_QUENCHING_BASE_PACK.
        XMLPATH_GODPROPDEFINED = UtilTools.StringBuilder(XMLPath, "godpropdefined");
        XMLPATH_PET_LEVEL = UtilTools.StringBuilder(XMLPath, "pet_level");
        XMLPATH_PET_ORDER = UtilTools.StringBuilder(XMLPath, "pet_order");
        XMLPATH_PET_REBIRTH_MAIN = UtilTools.StringBuilder(XMLPath, "pet_rebirth_main");
        XMLPATH_PET_REBIRTH_SKILL = UtilTools.StringBuilder(XMLPath, "pet_rebirth_skill");
        XMLPATH_PET_REBIRTH_SURFACE = UtilTools.StringBuilder(XMLPath, "pet_rebirth_surface");
        XMLPATH_PET_SKILL = UtilTools.StringBuilder(XMLPath, "pet_skill");
        XMLPATH_PET_STAR = UtilTools.StringBuilder(XMLPath, "pet_star");
        XMLPATH_PETSKILLINFO = UtilTools.StringBuilder(XMLPath, "PetSkillInfo");
        XMLPATH_NPC_CLIENT = UtilTools.StringBuilder(XMLPath, "npc_client");
        XMLPATH_FUNC_NPC_CLIENT = UtilTools.StringBuilder(XMLPath, "func_npc_client");
        XMLPATH_TRAP_NPC_CLIENT = UtilTools.StringBuilder(XMLPath, "trap_npc_Client");
        XMLPATH_RIDE_QUALITY = UtilTools.StringBuilder(XMLPath, "ride_quality");
        XMLPATH_RIDE_SKILL = UtilTools.StringBuilder(XMLPath, "ride_skill");
        XMLPATH_RIDE = UtilTools.StringBuilder(XMLPath, "ride");
        XMLPATH_SCENEIDCOMPARISION = UtilTools.StringBuilder(XMLPath, "SceneIdComparision");
        XMLPATH_NATIONBOUND = UtilTools.StringBuilder(XMLPath, "NationBound");
        XMLPATH_NATIONSCENE = UtilTools.StringBuilder(XMLPath, "NationScene");
        XMLPATH_REGIONBOUND = UtilTools.StringBuilder(XMLPath, "RegionBound");
        XMLPATH_MAPCOLLISION = UtilTools.StringBuilder(XMLPath, "MapCollision");
        XMLPATH_LINK = UtilTools.StringBuilder(XMLPath, "Link");
        XMLPATH_LEGENDGODBASEINFO = UtilTools.StringBuilder(XMLPath, "legendGodBaseInfo");
        XMLPATH_LEGENDGODCLIENTINFO = UtilTools.StringBuilder(XMLPath, "legendGodClientInfo");

        XMLPATH_LEGEND_GOD_LEVEL = UtilTools.StringBuilder(XMLPath, "legend_god_level");
        XMLPATH_LEGEND_GOD_ORDER = UtilTools.StringBuilder(XMLPath, "legend_god_order");
        XMLPATH_LEGEND_GOD_MATRIX_LOCK = UtilTools.StringBuilder(XMLPath, "legend_god_matrix_lock");
        XMLPATH_LEGEND_GOD_MATRIX_GOD = UtilTools.StringBuilder(XMLPath, "legend_god_matrix_god");
        XMLPATH_LEGEND_GOD_MATRIX_ORDER = UtilTools.StringBuilder(XMLPath, "legend_god_matrix_order");
        XMLPATH_LEGEND_GOD_EXTRACT = UtilTools.StringBuilder(XMLPath, "legend_god_extract");
        // This line and the next set two properties whose names differ by one underscore. This one
        // is built on PropPackPath and the next on XMLPath, each with its own file name.
        XMLPATH_LEGEND_GOD_QUENCHING_BASE_PACK = UtilTools.StringBuilder(PropPackPath, "legend_god_quenching_base_pack");
        XMLPATH_LEGEND_GOD_QUENCHING_BASEPACK = UtilTools.StringBuilder(XMLPath, "legend_god_quenching_basepack");

        // Every remaining entry in this method uses XMLPath except
        // XMLPATH_WING_FLY_UP_immortal_devil_pack, which uses PropPackPath.
        XMLPATH_preEffectMode = UtilTools.StringBuilder(XMLPath, "PreSkillEffect");
        XMLPATH_shouchongmodel = UtilTools.StringBuilder(XMLPath, "shouchongModel");
        XMLPATH_EQUIP_CLIENT = UtilTools.StringBuilder(XMLPath, "EquipClient");
        XMLPATH_JEWEL = UtilTools.StringBuilder(XMLPath, "Jewel");
        XMLPATH_FASHION = UtilTools.StringBuilder(XMLPath, "Fashion");
        XMLPATH_CHARACTER_APPEARANCE = UtilTools.StringBuilder(XMLPath, "CharacterAppearance");
        XMLPATH_FASHION_PHANTOM = UtilTools.StringBuilder(XMLPath, "FashionPhantom");
        XMLPATH_PARTITEMCLIENT = UtilTools.StringBuilder(XMLPath, "PartItemClient");
        XMLPATH_ITEMCLIENT_SCRIPTINFO = UtilTools.StringBuilder(XMLPath, "ItemClient");
        XMLPATH_PLAYEFFECT = UtilTools.StringBuilder(XMLPath, "PlayEffect");
        XMLPATH_SOUL = UtilTools.StringBuilder(XMLPath, "Soul");
        XMLPATH_SOUNDS = UtilTools.StringBuilder(XMLPath, "sounds");
        XMLPATH_DESIGNATION = UtilTools.StringBuilder(XMLPath, "Designation");
        XMLPATH_RIDE_STAR = UtilTools.StringBuilder(XMLPath, "ride_star");
        XMLPATH_ITEMBTN = UtilTools.StringBuilder(XMLPath, "ItemBtn");
        XMLPATH_GAMECONFIG = UtilTools.StringBuilder(XMLPath, "GameConfig");
        XMLPATH_TALISMAN_LEVEL = UtilTools.StringBuilder(XMLPath, "talisman_level");
        // Despite the MODIFY_PACK suffix, both talisman modify packs set here and two lines below
        // are built on XMLPath, not PropPackPath.
        XMLPATH_TALISMAN_LEVEL_MODIFY_PACK = UtilTools.StringBuilder(XMLPath, "talisman_level_modify_pack");
        XMLPATH_TALISMAN_STAR_LEVEL = UtilTools.StringBuilder(XMLPath, "talisman_star_level");
        XMLPATH_TALISMAN_STAR_MODIFY_PACK = UtilTools.StringBuilder(XMLPath, "talisman_star_modify_pack");
        XMLPATH_GUIDELEVEL = UtilTools.StringBuilder(XMLPath, "GuideLevel");
        XMLPATH_GAMECENTERACHIEVEMENTDATA = UtilTools.StringBuilder(XMLPath, "GameCenterAchievementData");
        XMLPATH_EFFECTS = UtilTools.StringBuilder(XMLPath, "Effects");
        XMLPATH_SKILL = UtilTools.StringBuilder(XMLPath, "Skill");
        XMLPATH_ACHIEVEMENT_AWARD = UtilTools.StringBuilder(XMLPath, "achievement_award");
        XMLPATH_RIDE_EQUIP_COLOR_STAR = UtilTools.StringBuilder(XMLPath, "ride_equip_color_star");
        XMLPATH_SOUL_FACADE = UtilTools.StringBuilder(XMLPath, "Soul_facade");
        XMLPATH_SUIT_SKILL = UtilTools.StringBuilder(XMLPath, "suit_skill");
        // The guild PVE tables are spread over this block. The special skill, boss info and boss
        // progress paths are set here, and the boss award path a few lines below.
        XMLPATH_CROSS_BOSS_TEAM_SPECIALSKILL = UtilTools.StringBuilder(XMLPath, "guild_pve_specialskill");
        XMLPATH_GUILD_BOSS_INFO = UtilTools.StringBuilder(XMLPath, "guild_pve_boss_info");
        XMLPATH_GUILD_BOSS_PROGRESS = UtilTools.StringBuilder(XMLPath, "guild_pve_boss_progress");
        XMLPATH_GUILD_STATUE_CONFING = UtilTools.StringBuilder(XMLPath, "GuildStatue");
        XMLPATH_PLANCTNPAY = UtilTools.StringBuilder(XMLPath, "ctnpay");
        XMLPATH_GUILD_BATTLE_MONSTER = UtilTools.StringBuilder(XMLPath, "guild_battle_monster"); 
		XMLPATH_GUILD_BOSS_AWARD = UtilTools.StringBuilder(XMLPath, "guild_pve_boss_award"); 
		//AutoBroadcast
        XMLPATH_autobroadcast = UtilTools.StringBuilder(XMLPath, "AutoBroadcastInfo");
        // 资源战npc信息
        XMLPATH_CROSSREOURCEWAR_NPCINFO = UtilTools.StringBuilder(XMLPath, "CrossResourceWarNpcInfo");
        // 资源战跨服buff配置表
        XMLPATH_CROSSREOURCEWAR_BUFFCONFIG = UtilTools.StringBuilder(XMLPath, "ResourceWar_buff_config");
        //1v1
        XMLPATH_ONEONONESVSLEVEL = UtilTools.StringBuilder(XMLPath, "SVSLevel");
	    //翅羽飞升
        XMLPATH_WING_FLY_UP = UtilTools.StringBuilder(XMLPath, "WingFlyUp");
        // The wing fly-up group has four entries. The upgrade-info and stamp-activation ones use
        // XMLPath like WingFlyUp, while the immortal_devil_pack one uses PropPackPath.
        XMLPATH_WING_FLY_UP_WingidUpgradeInfo = UtilTools.StringBuilder(XMLPath, "WingidUpgradeInfo");
        XMLPATH_WING_FLY_UP_immortal_devil_pack = UtilTools.StringBuilder(PropPackPath, "immortal_devil_pack");
        XMLPATH_WING_FLY_UP_WingidStampActive = UtilTools.StringBuilder(XMLPath, "WingidStampActive");

        // Cross-server fight paths are split across the method: the award and icon tables are set
        // here, and the statue table at the end.
        XMLPATH_CROSSSERVERFIGHTAWARD = UtilTools.StringBuilder(XMLPath, "unit_award_config");
        XMLPATH_CROSSSERVERFIGHTICON = UtilTools.StringBuilder(XMLPath, "CrossServerFightCreatIcon");

        // The unit league time table sits beside the league time, condition and award tables set
        // near the top of this method, and like them it is built on XMLPath.
        XMLPATH_UNITLEAGUETIME = UtilTools.StringBuilder(XMLPath, "unit_league_time");
        // These three soul packs use XMLPath, while XMLPATH_SOULBASEPACK and
        // XMLPATH_SoulAdd_base_pack, set earlier, use PropPackPath. Soul config therefore comes
        // from both folders.
        XMLPATH_SOUL_BASE_PACK = UtilTools.StringBuilder(XMLPath, "Soul_base_pack");
        XMLPATH_SOULSKILL_BASE_PACK = UtilTools.StringBuilder(XMLPath, "SoulSkill_base_pack");
        XMLPATH_SOULEXTRA_BASE_PACK = UtilTools.StringBuilder(XMLPath, "SoulExtra_base_pack");
        //资源战雕像
        XMLPATH_CORSSSERVERFIGHTSTATUE = UtilTools.StringBuilder(XMLPath, "CrossServerFightStatue");
        //Jinyong
        XMLPATH_jinyong = UtilTools.StringBuilder(XMLPath, "JinYong_Skill");
    }
}
