/*
 * Maps named accessors to localization keys. Each method passes one fixed dotted key to
 * Localization.Translate and returns the text it gets back. The methods that take string arguments
 * then call String.Replace once per parameter on that text, in the order written, and return the
 * final string. No state is shared between calls, and no method here relies on another having run
 * first. The keys fall into prefix groups such as skills., MissionType., items., interface.,
 * story_subtitles. and quests., and the method names loosely follow those groups.
 */
using System;

namespace Game
{
  /// <summary>
  /// Every member is static and the class holds no fields, so nothing is cached: each call asks
  /// Localization.Translate for the key again, and the result follows whatever Localization.Translate returns at
  /// that moment. Each key string is compared as written, so renaming a key here without renaming
  /// the table entry breaks that lookup.
  /// </summary>
  public class LocalizedStrings : Localization
  {
    /// <summary>
    /// Skill texts start here. Each skills. key joins a skill name to a suffix such as _hint,
    /// _confirm or _popup_..., and the accessor name ends in HintText, ConfirmText or PopupText to
    /// match. Each suffix is a separate table entry, so a skill's hint and confirm texts can be
    /// edited apart.
    /// </summary>
    public static string CloakingConfirmText()
    {
      return Localization.Translate ("skills.skill_Cloacking_confirm");
    }

    public static string DetectConfirmText()
    {
      return Localization.Translate ("skills.skill_Detect_confirm");
    }

    /// <summary>
    /// Hint keys for several skills follow, interleaved with confirm keys. The table decides
    /// whether a skill has a hint, a confirm text or both; the code here only exposes whichever
    /// keys were given an accessor.
    /// </summary>
    public static string DualWieldShotHintText()
    {
      return Localization.Translate ("skills.skill_DualWieldShot_hint");
    }

    public static string LeapfrogGrenadeHintText()
    {
      return Localization.Translate ("skills.skill_LeapfrogGrenade_hint");
    }

    public static string RadioactiveBarrelHintText()
    {
      return Localization.Translate ("skills.skill_RadioactiveBarrel_hint");
    }

    public static string ReliefAidHintText()
    {
      return Localization.Translate ("skills.skill_ReliefAid_hint");
    }

    /// <summary>
    /// RemoteMine has an activate confirm here and a set hint next. A third entry,
    /// skill_RemoteMineSet_confirm_hint, is read by RemoteMineSetConfirmHintText further down, so
    /// three separate entries cover the mine.
    /// </summary>
    public static string RemoteMineActivateConfirmText()
    {
      return Localization.Translate ("skills.skill_RemoteMineActivate_confirm");
    }

    public static string RemoteMineSetHintText()
    {
      return Localization.Translate ("skills.skill_RemoteMineSet_hint");
    }

    public static string ShotHintText()
    {
      return Localization.Translate ("skills.skill_Shot_hint");
    }

    public static string SupportFireOverwatchConfirmText()
    {
      return Localization.Translate ("skills.skill_SupportFireOverwatch_confirm");
    }

    public static string WildReliefAidConfirmText()
    {
      return Localization.Translate ("skills.skill_WildReliefAid_confirm");
    }

    /// <summary>
    /// The key ends in _warning_move, a suffix no other skills. key here uses. The method name
    /// reorders those words, so search by the key string rather than the method name when matching
    /// this accessor to its table entry.
    /// </summary>
    public static string PointingWarningMoveText()
    {
      return Localization.Translate ("skills.skill_Pointing_warning_move");
    }

    /// <summary>
    /// The hint_panel_reanimation suffix makes this a different entry from the plain
    /// skill_Countershocker_hint read by the next method. Changing one text leaves the other as it
    /// was.
    /// </summary>
    public static string CountershockerPanelReanimationHintText()
    {
      return Localization.Translate ("skills.skill_Countershocker_hint_panel_reanimation");
    }

    public static string CountershockerHintText()
    {
      return Localization.Translate ("skills.skill_Countershocker_hint");
    }

    public static string FireExtinguisherHintText()
    {
      return Localization.Translate ("skills.skill_FireExtinguisher_hint");
    }

    public static string FlamethrowerHintText()
    {
      return Localization.Translate ("skills.skill_Flamethrower_hint");
    }

    public static string FourWayGrenadeHintText()
    {
      return Localization.Translate ("skills.skill_FourWayGrenade_hint");
    }

    /// <summary>
    /// Pairs with FourWayGrenadeHintText just above. The key adds _confirm after _hint, so it is a
    /// distinct entry and not a variant of the same text.
    /// </summary>
    public static string FourWayGrenadeHintConfirmText()
    {
      return Localization.Translate ("skills.skill_FourWayGrenade_hint_confirm");
    }

    /// <summary>
    /// Grenade has both a hint and a confirm key, as do NapalmGrenade and Flamethrower further
    /// down. Each is fetched by its own accessor, with no shared helper that builds the key from
    /// the skill name.
    /// </summary>
    public static string GrenadeHintText()
    {
      return Localization.Translate ("skills.skill_Grenade_hint");
    }

    public static string GrenadeConfirmText()
    {
      return Localization.Translate ("skills.skill_Grenade_confirm");
    }

    public static string MedkitHintText()
    {
      return Localization.Translate ("skills.skill_Medkit_hint");
    }

    public static string NapalmGrenadeHintText()
    {
      return Localization.Translate ("skills.skill_NapalmGrenade_hint");
    }

    public static string NapalmGrenadeConfirmText()
    {
      return Localization.Translate ("skills.skill_NapalmGrenade_confirm");
    }

    public static string PointingConfirmText()
    {
      return Localization.Translate ("skills.skill_Pointing_confirm");
    }

    public static string ThrowBackShotHintText()
    {
      return Localization.Translate ("skills.skill_ThrowBackShot_hint");
    }

    public static string WildTeleportationConfirmText()
    {
      return Localization.Translate ("skills.skill_WildTeleportation_confirm");
    }

    public static string WindSprintHintText()
    {
      return Localization.Translate ("skills.skill_WindSprint_hint");
    }

    /// <summary>
    /// Mission-type texts begin here. The six types KillThemAll, Checkpoints, KingOfTheCastle,
    /// ChaserLimit, BombChain and Waves each have a _name, a _description and a _fail key, read by
    /// separate methods in separate blocks. Adding a mission type therefore means adding one
    /// accessor per suffix.
    /// </summary>
    public static string KillThemAllMissionName()
    {
      return Localization.Translate ("MissionType.KillThemAll_name");
    }

    public static string CheckpointsMissionName()
    {
      return Localization.Translate ("MissionType.Checkpoints_name");
    }

    public static string KingOfTheCastleMissionName()
    {
      return Localization.Translate ("MissionType.KingOfTheCastle_name");
    }

    public static string ChaserLimitMissionName()
    {
      return Localization.Translate ("MissionType.ChaserLimit_name");
    }

    public static string BombChainMissionName()
    {
      return Localization.Translate ("MissionType.BombChain_name");
    }

    /// <summary>
    /// Popup keys put _popup_ between the skill and a reason. This method and the next two are the
    /// only skills. popups in this class.
    /// </summary>
    public static string DualWieldShotOnlyPistolsPopupText()
    {
      return Localization.Translate ("skills.skill_DualWieldShot_popup_onlypistols");
    }

    public static string ShotDontShootXpPopupText()
    {
      return Localization.Translate ("skills.skill_Shot_popup_dont_shot_xp");
    }

    public static string WindSprintStickyPopupText()
    {
      return Localization.Translate ("skills.skill_WindSprint_popup_sticky");
    }

    /// <summary>
    /// The key is skills.Move_confirm, without the skill_ segment that every other skills. key here
    /// carries, so it does not follow the skill_ naming of its neighbours.
    /// </summary>
    public static string MoveConfirmText()
    {
      return Localization.Translate ("skills.Move_confirm");
    }

    public static string WavesMissionName()
    {
      return Localization.Translate ("MissionType.Waves_name");
    }

    /// <summary>
    /// Description keys for the mission types follow, in an order that differs from the name block
    /// above. Match a method to a type by its key, not by its position.
    /// </summary>
    public static string BombChainMissionDescription()
    {
      return Localization.Translate ("MissionType.BombChain_description");
    }

    public static string ChaserLimitMissionDescription()
    {
      return Localization.Translate ("MissionType.ChaserLimit_description");
    }

    public static string CheckpointsMissionDescription()
    {
      return Localization.Translate ("MissionType.Checkpoints_description");
    }

    public static string KillThemAllMissionDescription()
    {
      return Localization.Translate ("MissionType.KillThemAll_description");
    }

    public static string KingOfTheCastleMissionDescription()
    {
      return Localization.Translate ("MissionType.KingOfTheCastle_description");
    }

    public static string WavesMissionDescription()
    {
      return Localization.Translate ("MissionType.Waves_description");
    }

    /// <summary>
    /// Fail texts, one per mission type, each a plain lookup with no values filled in.
    /// </summary>
    public static string BombChainMissionFailText()
    {
      return Localization.Translate ("MissionType.BombChain_fail");
    }

    public static string ChaserLimitMissionFailText()
    {
      return Localization.Translate ("MissionType.ChaserLimit_fail");
    }

    public static string CheckpointsMissionFailText()
    {
      return Localization.Translate ("MissionType.Checkpoints_fail");
    }

    public static string KillThemAllMissionFailText()
    {
      return Localization.Translate ("MissionType.KillThemAll_fail");
    }

    public static string KingOfTheCastleMissionFailText()
    {
      return Localization.Translate ("MissionType.KingOfTheCastle_fail");
    }

    public static string WavesMissionFailText()
    {
      return Localization.Translate ("MissionType.Waves_fail");
    }

    /// <summary>
    /// Fetches the BombChain_hint_add template and swaps every {_BombChainAddition_} in it for the
    /// argument. String.Replace compares ordinally and by case, so the template must use this exact
    /// spelling and casing. If the token is absent, the text comes back unchanged. For a template
    /// '+{_BombChainAddition_}' and argument '2', the result is '+2'.
    /// </summary>
    public static string BombChainAddHintText (string _BombChainAddition_)
    {
      string str = Localization.Translate ("MissionType.BombChain_hint_add");
      // A null argument deletes the token, because String.Replace treats a null replacement as an
      // empty string. If Translate returned null, this call would throw a NullReferenceException
      // instead.
      str = str.Replace("{_BombChainAddition_}", _BombChainAddition_);
      return str;
    }

    /// <summary>
    /// Fills the passed and total checkpoint counts in two steps. Both values arrive as strings, so
    /// number formatting is up to the caller. Tracing '{_CheckPointsPassed_} /
    /// {_CheckPointsTotal_}' with '3' and '5': the first Replace gives '3 / {_CheckPointsTotal_}'
    /// and the second gives '3 / 5'.
    /// </summary>
    public static string CheckpointsHintText (string _CheckPointsPassed_, string _CheckPointsTotal_)
    {
      string str = Localization.Translate ("MissionType.Checkpoints_hint");
      // This runs before the total is filled in. If the passed value itself contained the text
      // {_CheckPointsTotal_}, the next line would replace that as well, so the order of Replace
      // calls matters whenever an argument can contain a token.
      str = str.Replace("{_CheckPointsPassed_}", _CheckPointsPassed_);
      str = str.Replace("{_CheckPointsTotal_}", _CheckPointsTotal_);
      return str;
    }

    /// <summary>
    /// One-token template. Every occurrence of {_rounds_} is replaced, not just the first, so a
    /// template that names the round count twice shows it twice.
    /// </summary>
    public static string ChaserLimitHintText (string _rounds_)
    {
      string str = Localization.Translate ("MissionType.ChaserLimit_hint");
      str = str.Replace("{_rounds_}", _rounds_);
      return str;
    }

    /// <summary>
    /// Takes no arguments, unlike WavesHintText below, which fills turn and wave counts into a
    /// separate key.
    /// </summary>
    public static string WavesAllHintText()
    {
      return Localization.Translate ("MissionType.Waves_hint_all");
    }

    /// <summary>
    /// Fills {_turns_}, then {_waves_count_}. Neither token is a substring of the other, so
    /// replacing {_turns_} first cannot damage {_waves_count_}. With a template 'Next wave in
    /// {_turns_} ({_waves_count_} left)' and the arguments '2' and '4', the result is 'Next wave in
    /// 2 (4 left)'.
    /// </summary>
    public static string WavesHintText(string _turns_, string _waves_count_)
    {
      string str = Localization.Translate ("MissionType.Waves_hint");
      str = str.Replace("{_turns_}", _turns_);
      str = str.Replace("{_waves_count_}", _waves_count_);
      return str;
    }

    public static string KingOfTheCastleHintText()
    {
      return Localization.Translate ("MissionType.KingOfTheCastle_hint");
    }

    /// <summary>
    /// Shares its two tokens with KingOfTheCastleEnemyTeamText; only the key differs. The same
    /// points and target values therefore give your-team or enemy-team wording, depending on which
    /// method the caller picks. The first token is matched exactly as spelled here,
    /// {_KinfOfTheCastlePoints_}, so the template must use that spelling for the points to appear.
    /// </summary>
    public static string KingOfTheCastleYourTeamText (string _KinfOfTheCastlePoints_, string _KingPointsNeed_)
    {
      string str = Localization.Translate ("MissionType.KingOfTheCastle_your_team");
      str = str.Replace("{_KinfOfTheCastlePoints_}", _KinfOfTheCastlePoints_);
      str = str.Replace("{_KingPointsNeed_}", _KingPointsNeed_);
      return str;
    }

    /// <summary>
    /// Enemy-team counterpart of the method above. Both tokens are replaced in the same order,
    /// points first and then the points needed.
    /// </summary>
    public static string KingOfTheCastleEnemyTeamText (string _KinfOfTheCastlePoints_, string _KingPointsNeed_)
    {
      string str = Localization.Translate ("MissionType.KingOfTheCastle_enemy_team");
      str = str.Replace("{_KinfOfTheCastlePoints_}", _KinfOfTheCastlePoints_);
      str = str.Replace("{_KingPointsNeed_}", _KingPointsNeed_);
      return str;
    }

    /// <summary>
    /// Uses the same {_turns_} token as WavesHintText and BombChainItemHintText but reads a
    /// different key. Tokens belong to their own template, so sharing a name across keys links
    /// nothing between them.
    /// </summary>
    public static string BombChainHintText (string _turns_)
    {
      string str = Localization.Translate ("MissionType.BombChain_hint");
      str = str.Replace("{_turns_}", _turns_);
      return str;
    }

    /// <summary>
    /// Item texts under the items. prefix begin here. Item key segments vary in casing and
    /// separators, such as checkpoint_hint, HealthBox_hint and loot_box_hint, so copy a key exactly
    /// when adding a similar one.
    /// </summary>
    public static string CheckpointItemHintText()
    {
      return Localization.Translate ("items.checkpoint_hint");
    }

    public static string HealthBoxItemHintText()
    {
      return Localization.Translate ("items.HealthBox_hint");
    }

    public static string LootBoxItemHintText()
    {
      return Localization.Translate ("items.loot_box_hint");
    }

    public static string ReliefAidBoxItemHintText()
    {
      return Localization.Translate ("items.ReliefAidBox_hint");
    }

    /// <summary>
    /// The _confirm_hint suffix makes this a different entry from skill_RadioactiveBarrel_hint,
    /// which RadioactiveBarrelHintText reads. This method and the next two are the ones that use
    /// that suffix.
    /// </summary>
    public static string RadioactiveBarrelConfirmHintText()
    {
      return Localization.Translate ("skills.skill_RadioactiveBarrel_confirm_hint");
    }

    public static string ReliefAidConfirmHintText()
    {
      return Localization.Translate ("skills.skill_ReliefAid_confirm_hint");
    }

    public static string RemoteMineSetConfirmHintText()
    {
      return Localization.Translate ("skills.skill_RemoteMineSet_confirm_hint");
    }

    /// <summary>
    /// Item-side BombChain hint with a {_turns_} token. It is independent of BombChainHintText,
    /// which reads a MissionType. key with the same token name.
    /// </summary>
    public static string BombChainItemHintText (string _turns_)
    {
      string str = Localization.Translate ("items.bombchain_hint");
      str = str.Replace("{_turns_}", _turns_);
      return str;
    }

    public static string FireExtinguisherItemHintText()
    {
      return Localization.Translate ("items.fire_extinguisher_hint");
    }

    /// <summary>
    /// Tutorial has a name and a description accessor here but, unlike the six mission types above,
    /// no _fail accessor in this class.
    /// </summary>
    public static string TutorialMissionName()
    {
      return Localization.Translate ("MissionType.Tutorial_name");
    }

    public static string TutorialMissionDescription()
    {
      return Localization.Translate ("MissionType.Tutorial_description");
    }

    /// <summary>
    /// WindSprint already has a hint and a sticky popup accessor above. This is its confirm text,
    /// read from its own key.
    /// </summary>
    public static string WindSprintConfirmText()
    {
      return Localization.Translate ("skills.skill_WindSprint_cofirm");
    }

    public static string FlamethrowerConfirmText()
    {
      return Localization.Translate ("skills.skill_Flamethrower_confirm");
    }

    /// <summary>
    /// Fight-UI action messages begin here under interface.fightui. This one fills {_count}, which
    /// has a leading underscore but no trailing one, unlike the {_name_} form most other templates
    /// use, so the table entry must use this shorter form. A template 'Available in {_count}' with
    /// '2' becomes 'Available in 2'.
    /// </summary>
    public static string ActionWillBeAccessibleAfterText(string _count)
    {
      string str = Localization.Translate ("interface.fightui.Action_WillBeAccessibleAfter");
      str = str.Replace("{_count}", _count);
      return str;
    }

    /// <summary>
    /// Related keys follow: the general not-enough-points message, one for shots and one ending
    /// ForShotFromHear. A fourth variant with an _unit suffix is read by
    /// ActionNotEnoughActionPointsUnitText further down.
    /// </summary>
    public static string ActionNotEnoughActionPointsText()
    {
      return Localization.Translate ("interface.fightui.Action_NotEnoughActionPoints");
    }

    public static string ActionNotEnoughActionPointsForShotText()
    {
      return Localization.Translate ("interface.fightui.Action_NotEnoughActionPointsForShot");
    }

    public static string ActionNotEnoughActionPointsForShotFromHearText()
    {
      return Localization.Translate ("interface.fightui.Action_NotEnoughActionPointsForShotFromHear");
    }

    /// <summary>
    /// "No resource" messages for grenades and medkits, and further down for remote mines. Each is
    /// a separate plain key, and nothing here picks one from an item type.
    /// </summary>
    public static string ActionNoGrenadesText()
    {
      return Localization.Translate ("interface.fightui.Action_NoGrenades");
    }

    public static string ActionNoMedkitsText()
    {
      return Localization.Translate ("interface.fightui.Action_NoMedkits");
    }

    public static string ActionNoTargetForTreatmentText()
    {
      return Localization.Translate ("interface.fightui.Action_NoTargetForTreatment");
    }

    public static string ActionNoTargetText()
    {
      return Localization.Translate ("interface.fightui.Action_NoTarget");
    }

    /// <summary>
    /// Method names and keys are independent. This accessor reads Action_ToFar and the next reads
    /// Action_ToClose, so renaming the methods leaves the lookups as they are, while editing the
    /// strings changes them.
    /// </summary>
    public static string ActionTooFarText()
    {
      return Localization.Translate ("interface.fightui.Action_ToFar");
    }

    public static string ActionTooCloseText()
    {
      return Localization.Translate ("interface.fightui.Action_ToClose");
    }

    /// <summary>
    /// Line-of-sight message. A second variant, Action_NoLOSByUnit, is read by
    /// ActionNoLineOfSightByUnitText further down.
    /// </summary>
    public static string ActionNoLineOfSightText()
    {
      return Localization.Translate ("interface.fightui.Action_NoLOS");
    }

    public static string NotReleasedYetText()
    {
      return Localization.Translate ("interface.fightui.NotReleasedYet");
    }

    /// <summary>
    /// Fills {_turnMaxCount}, camel-cased with a single leading underscore. Matching is ordinal, so
    /// a template that wrote {_turnmaxcount} would keep that text unreplaced. A template 'Limit
    /// {_turnMaxCount} turns' with '3' gives 'Limit 3 turns'.
    /// </summary>
    public static string ActionDefaultTurnCountOverflowText (string _turnMaxCount)
    {
      string str = Localization.Translate ("interface.fightui.Action_DefaultTurnCountOverflow");
      str = str.Replace("{_turnMaxCount}", _turnMaxCount);
      return str;
    }

    public static string ActionDefaultNotEnoughText()
    {
      return Localization.Translate ("interface.fightui.Action_DefaultNotAnouth");
    }

    /// <summary>
    /// Blocking reasons for actions follow: already applied, reanimated unit alive, no place for a
    /// grenade, a dual weapon shot clashing with pointing, and no targets near. Each is a plain
    /// lookup.
    /// </summary>
    public static string ActionAlreadyAppliedText()
    {
      return Localization.Translate ("interface.fightui.Action_AlreadyApplied");
    }

    public static string ActionReanimatedUnitIsAliveText()
    {
      return Localization.Translate ("interface.fightui.Action_ReanimatedUnitIsAlive");
    }

    public static string ActionNoPlaceForGrenadeText()
    {
      return Localization.Translate ("interface.fightui.Action_NoPlaceForGrenade");
    }

    public static string ActionDualWeaponShotIncompatibleWithPointingText()
    {
      return Localization.Translate ("interface.fightui.Action_DualWeaponShotIncompatibleWithPointing");
    }

    public static string ActionNoTargetsNearText()
    {
      return Localization.Translate ("interface.fightui.Action_NoTargetsNear");
    }

    /// <summary>
    /// Options-screen texts under interface.options begin here, mixing sound, controls and debug
    /// labels. This accessor's name ends in Option rather than Text, but it works like the rest.
    /// </summary>
    public static string DebugShowFpsOption()
    {
      return Localization.Translate ("interface.options.debug_show_fps");
    }

    public static string OptionsCaptionText()
    {
      return Localization.Translate ("interface.options.caption");
    }

    /// <summary>
    /// Sound labels: caption, music and SFX here, a menu caption a little below, and the ambient
    /// and vibration labels further down. Each has its own key.
    /// </summary>
    public static string SoundCaptionText()
    {
      return Localization.Translate ("interface.options.sound_caption");
    }

    public static string SoundMusicText()
    {
      return Localization.Translate ("interface.options.sound_music");
    }

    public static string SoundSfxText()
    {
      return Localization.Translate ("interface.options.sound_SFX");
    }

    public static string ControlsCaptionText()
    {
      return Localization.Translate ("interface.options.controls_caption");
    }

    public static string SoundMenuCaptionText()
    {
      return Localization.Translate ("interface.options.sound_menu_caption");
    }

    public static string ControlsMenuCaptionText()
    {
      return Localization.Translate ("interface.options.controls_menu_caption");
    }

    /// <summary>
    /// Controls option labels share the controls_text_ segment. Each is a separate entry, so a new
    /// option label needs both a new key and a new accessor.
    /// </summary>
    public static string ControlsMovementConfirmText()
    {
      return Localization.Translate ("interface.options.controls_text_movement_confirm");
    }

    public static string ControlsShowShotSkillIconText()
    {
      return Localization.Translate ("interface.options.controls_text_show_shot_skill_icon");
    }

    public static string ControlsCameraSpeedLimitText()
    {
      return Localization.Translate ("interface.options.controls_text_camera_speed_limit");
    }

    public static string ControlsGrenadeSkillConfirmText()
    {
      return Localization.Translate ("interface.options.controls_text_grenade_skill_confirm");
    }

    public static string ControlsShowDetailedDamageInfoText()
    {
      return Localization.Translate ("interface.options.controls_text_show_detailed_damage_info");
    }

    /// <summary>
    /// Debug buttons for reset, send logs, debug view and unlock all. The debug toggles appear
    /// further down under debug_ keys.
    /// </summary>
    public static string DebugButtonResetText()
    {
      return Localization.Translate ("interface.options.debug_button_reset");
    }

    public static string DebugButtonSendLogsText()
    {
      return Localization.Translate ("interface.options.debug_button_send_logs");
    }

    public static string DebugButtonDebugViewText()
    {
      return Localization.Translate ("interface.options.debug_button_debugview");
    }

    public static string DebugButtonUnlockAllText()
    {
      return Localization.Translate ("interface.options.debug_button_unlockall");
    }

    /// <summary>
    /// The key segment is remained_or_spended_AP, which differs from the method name. Look the
    /// entry up by the string, not by RemainedOrSpent.
    /// </summary>
    public static string ControlsRemainedOrSpentApText()
    {
      return Localization.Translate ("interface.options.controls_text_remained_or_spended_AP");
    }

    /// <summary>
    /// Start-screen texts begin here. The stat_time_* keys for one day, two days, last week and
    /// last month follow, and stat_time_alltime is read later by StartScreenTimeAllTimeStatText,
    /// outside this block.
    /// </summary>
    public static string StartScreenTutorialButtonText()
    {
      return Localization.Translate ("interface.startscreen.button_tutorial");
    }

    public static string StartScreenPvpButtonText()
    {
      return Localization.Translate ("interface.startscreen.button_pvp");
    }

    public static string StartScreenPlayButtonText()
    {
      return Localization.Translate ("interface.startscreen.button_play");
    }

    public static string StartScreenKillsStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_kills");
    }

    public static string StartScreenAchievementsStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_achievements");
    }

    public static string StartScreenTime1DayStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_time_1day");
    }

    public static string StartScreenTime2DaysStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_time_2days");
    }

    public static string StartScreenTimeLastWeekStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_time_last_week");
    }

    public static string StartScreenTimeLastMonthStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_time_last_month");
    }

    /// <summary>
    /// Main-menu buttons begin here. The friends, quests, inventory, pvp and cities buttons are
    /// read by accessors spread further down, not grouped with these.
    /// </summary>
    public static string MainMenuOptionsButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_options");
    }

    public static string MainMenuUnitsButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_units");
    }

    public static string MainMenuAchievementsButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_achievements");
    }

    public static string MainMenuShopButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_shop");
    }

    public static string MainMenuGiftsButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_gifts");
    }

    /// <summary>
    /// Fills {_level}, the single-underscore form that {_location}, {_weather} and {_unit} also
    /// use. The trailing-underscore {_level_} used by ShopLockedByLevelText is a different token,
    /// and mixing the two would leave the token text visible in the output.
    /// </summary>
    public static string MapLocationLevelText(string _level)
    {
      string str = Localization.Translate ("interface.map_screen.location_level");
      str = str.Replace("{_level}", _level);
      return str;
    }

    public static string MapBackButtonText()
    {
      return Localization.Translate ("interface.map_screen.button_back");
    }

    /// <summary>
    /// Units-screen texts, mostly plain. The templated ones for health, action points, unit level
    /// and XP come later and fill one or two tokens each.
    /// </summary>
    public static string UnitsWeaponChangeButtonText()
    {
      return Localization.Translate ("interface.units_screen.button_weapon_change");
    }

    public static string UnitsWeaponBuyButtonText()
    {
      return Localization.Translate ("interface.units_screen.button_weapon_buy");
    }

    public static string UnitsWeaponUpgradeButtonText()
    {
      return Localization.Translate ("interface.units_screen.button_weapon_upgrade");
    }

    public static string UnitsUnitFreeForWorkText()
    {
      return Localization.Translate ("interface.units_screen.text_unit_free_for_work");
    }

    public static string UnitsSkillsText()
    {
      return Localization.Translate ("interface.units_screen.text_skills");
    }

    public static string AchievementsCaptionText()
    {
      return Localization.Translate ("interface.achievements.caption");
    }

    /// <summary>
    /// Shop tab labels, one accessor per tab, including tab_unknown. Nothing here maps a tab value
    /// to its label.
    /// </summary>
    public static string ShopCaptionText()
    {
      return Localization.Translate ("interface.shop.caption");
    }

    public static string ShopNewWeaponsTabText()
    {
      return Localization.Translate ("interface.shop.tab_new_weapons");
    }

    public static string ShopUpgradeWeaponsTabText()
    {
      return Localization.Translate ("interface.shop.tab_upgrade_weapons");
    }

    public static string ShopPowerupsTabText()
    {
      return Localization.Translate ("interface.shop.tab_powerups");
    }

    public static string ShopHireUnitsTabText()
    {
      return Localization.Translate ("interface.shop.tab_hire_units");
    }

    public static string ShopSpecialTabText()
    {
      return Localization.Translate ("interface.shop.tab_special");
    }

    public static string ShopDonateTabText()
    {
      return Localization.Translate ("interface.shop.tab_donate");
    }

    public static string ShopSetsTabText()
    {
      return Localization.Translate ("interface.shop.tab_sets");
    }

    public static string ShopUnknownTabText()
    {
      return Localization.Translate ("interface.shop.tab_unknown");
    }

    /// <summary>
    /// Fills two single-underscore tokens, weapon first and then unit. Tracing '{_unit} got
    /// {_weapon}' with the weapon 'Rifle' and the unit 'Scout': the first Replace gives '{_unit}
    /// got Rifle' and the second gives 'Scout got Rifle'. A token-free variant,
    /// popup_text_new_weapon_obtained_empty, is read by ShopNewWeaponObtainedEmptyPopupText.
    /// </summary>
    public static string ShopNewWeaponObtainedPopupText (string _weapon, string _unit)
    {
      string str = Localization.Translate ("interface.shop.popup_text_new_weapon_obtained");
      str = str.Replace("{_weapon}", _weapon);
      str = str.Replace("{_unit}", _unit);
      return str;
    }

    /// <summary>
    /// Quest description buttons are spread across the class: go here, and play, show me, map and
    /// chapters further down, each with its own key.
    /// </summary>
    public static string QuestGoButtonText()
    {
      return Localization.Translate ("interface.quest_description.button_go");
    }

    /// <summary>
    /// The mission_completed group also holds the failed caption, the unit state texts (down,
    /// wounded, alive) and the replay button. Each is its own key with its own method, and some sit
    /// further down the class.
    /// </summary>
    public static string MissionCompletedCaptionText()
    {
      return Localization.Translate ("interface.mission_completed.caption_completed");
    }

    public static string MissionCompletedRewardText()
    {
      return Localization.Translate ("interface.mission_completed.text_reward");
    }

    public static string MissionCompletedUnitsText()
    {
      return Localization.Translate ("interface.mission_completed.text_units");
    }

    public static string MissionCompletedOkButtonText()
    {
      return Localization.Translate ("interface.mission_completed.button_ok");
    }

    public static string MissionFailedCaptionText()
    {
      return Localization.Translate ("interface.mission_completed.caption_failed");
    }

    public static string MissionCompletedUnitDownText()
    {
      return Localization.Translate ("interface.mission_completed.text_unit_down");
    }

    public static string LocationUnlockedCaptionText()
    {
      return Localization.Translate ("interface.location_unlocked.caption");
    }

    /// <summary>
    /// Fills {_location} with the caller's string as given. The string is not translated here, so a
    /// caller holding a location key must translate it before passing it in.
    /// </summary>
    public static string LocationUnlockedLocationText (string _location)
    {
      string str = Localization.Translate ("interface.location_unlocked.text_location");
      str = str.Replace("{_location}", _location);
      return str;
    }

    public static string LocationUnlockedShowMeButtonText()
    {
      return Localization.Translate ("interface.location_unlocked.button_show_me");
    }

    public static string LocationUnlockedCloseButtonText()
    {
      return Localization.Translate ("interface.location_unlocked.button_close");
    }

    public static string UnitUnlockedCaptionText()
    {
      return Localization.Translate ("interface.unit_unlocked.caption");
    }

    public static string UnitUnlockedShowMeButtonText()
    {
      return Localization.Translate ("interface.unit_unlocked.button_show_me");
    }

    public static string UnitUnlockedCloseButtonText()
    {
      return Localization.Translate ("interface.unit_unlocked.button_close");
    }

    /// <summary>
    /// City unlock screen texts. The show-me button and the required-to-unlock template, which
    /// fills {_city_name_}, are read by accessors further down.
    /// </summary>
    public static string CityUnlockCaptionText()
    {
      return Localization.Translate ("interface.city_unlock_screen.caption");
    }

    /// <summary>
    /// Same {_unit} token as ShopNewUnitObtainedPopupText, but from the unit_unlocked key, so the
    /// two messages can word the unit differently.
    /// </summary>
    public static string UnitUnlockedUnitText(string _unit)
    {
      string str = Localization.Translate ("interface.unit_unlocked.text_unit");
      str = str.Replace("{_unit}", _unit);
      return str;
    }

    public static string CityUnlockCityLockedText()
    {
      return Localization.Translate ("interface.city_unlock_screen.text_city_locked");
    }

    public static string CityUnlockRequiredItemsText()
    {
      return Localization.Translate ("interface.city_unlock_screen.text_required_items");
    }

    public static string CityUnlockUnlockButtonText()
    {
      return Localization.Translate ("interface.city_unlock_screen.button_unlock");
    }

    /// <summary>
    /// Fills {_health_}. The argument is already a string, so any rounding or separators come from
    /// the caller. For a template 'HP {_health_}' and '120', the result is 'HP 120'.
    /// </summary>
    public static string UnitsStatHealthText (string _health_)
    {
      string str = Localization.Translate ("interface.units_screen.text_stat_health");
      str = str.Replace("{_health_}", _health_);
      return str;
    }

    /// <summary>
    /// Fills {_action_points_}. The per-step cost label read by the next method has no token, so a
    /// caller that shows both must combine the two texts itself.
    /// </summary>
    public static string UnitsStatActionPointsMaxText (string _action_points_)
    {
      string str = Localization.Translate ("interface.units_screen.text_stat_action_points_max");
      str = str.Replace("{_action_points_}", _action_points_);
      return str;
    }

    public static string UnitsActionPointsPerStepText()
    {
      return Localization.Translate ("interface.units_screen.text_action_points_per_step");
    }

    public static string UnitsUnitNotAvailableText()
    {
      return Localization.Translate ("interface.units_screen.text_unit_not_available");
    }

    public static string UnitsDreamWeaponText()
    {
      return Localization.Translate ("interface.units_screen.text_dream_weapon");
    }

    /// <summary>
    /// Cheat labels under interface.options. Heal allies and restore skills each have a button key
    /// here and a *_completed key below, fetched separately.
    /// </summary>
    public static string CheatsTabText()
    {
      return Localization.Translate ("interface.options.cheats_tab");
    }

    public static string CheatsKillAllButtonText()
    {
      return Localization.Translate ("interface.options.cheats_button_kill_all");
    }

    public static string CheatsRescueButtonText()
    {
      return Localization.Translate ("interface.options.cheats_button_resque");
    }

    public static string CheatsHealAlliesButtonText()
    {
      return Localization.Translate ("interface.options.cheats_button_heal_allies");
    }

    public static string CheatsRestoreSkillsButtonText()
    {
      return Localization.Translate ("interface.options.cheats_button_restore_skills");
    }

    public static string CheatsSendLogsText()
    {
      return Localization.Translate ("interface.options.cheats_send_logs");
    }

    public static string CheatsCaptionText()
    {
      return Localization.Translate ("interface.options.cheats_caption");
    }

    public static string CheatsHealAlliesCompletedText()
    {
      return Localization.Translate ("interface.options.cheats_text_heal_allies_completed");
    }

    public static string CheatsRestoreSkillsCompletedText()
    {
      return Localization.Translate ("interface.options.cheats_text_restore_skills_completed");
    }

    public static string CheatsSendLogsCompletedPopupText()
    {
      return Localization.Translate ("interface.options.cheats_popup_send_logs_completed");
    }

    public static string UnitsStatWeaponCostText()
    {
      return Localization.Translate ("interface.units_screen.text_stat_weapon_cost");
    }

    public static string UnitsStatWeaponCanBuyText()
    {
      return Localization.Translate ("interface.units_screen.text_stat_weapon_can_buy");
    }

    /// <summary>
    /// Fills {_unit} into the new-unit popup. The token name matches the one in the weapon popup,
    /// but it lives in a separate template.
    /// </summary>
    public static string ShopNewUnitObtainedPopupText (string _unit)
    {
      string str = Localization.Translate ("interface.shop.popup_text_new_unit_obtained");
      str = str.Replace("{_unit}", _unit);
      return str;
    }

    /// <summary>
    /// Fills {_item}. A matching caption key, popup_caption_new_item_obtained, is read by
    /// ShopNewItemObtainedPopupCaptionText further down.
    /// </summary>
    public static string ShopNewItemObtainedPopupText(string _item)
    {
      string str = Localization.Translate ("interface.shop.popup_text_new_item_obtained");
      str = str.Replace("{_item}", _item);
      return str;
    }

    /// <summary>
    /// Loader texts begin here: loading stages, cloud save and music prompts with their buttons,
    /// and error texts. All are plain lookups except the downloader Unknown error and the cloud
    /// conflict data, which fill tokens.
    /// </summary>
    public static string LoaderLoadingMenuText()
    {
      return Localization.Translate ("interface.loader.text_loading_menu");
    }

    public static string LoaderLoadingLevelText()
    {
      return Localization.Translate ("interface.loader.text_loading_level");
    }

    public static string LoaderLoadingBundlesText()
    {
      return Localization.Translate ("interface.loader.text_loading_bundles");
    }

    public static string LoaderEnableCloudSavesText()
    {
      return Localization.Translate ("interface.loader.text_enable_cloud_saves");
    }

    public static string LoaderEnableCloudSavesButtonText()
    {
      return Localization.Translate ("interface.loader.button_enable_cloud_saves");
    }

    public static string LoaderDisableCloudSavesButtonText()
    {
      return Localization.Translate ("interface.loader.button_disable_cloud_saves");
    }

    public static string LoaderCloudSavesConflictText()
    {
      return Localization.Translate ("interface.loader.text_cloud_saves_conflict");
    }

    public static string LoaderErrorText()
    {
      return Localization.Translate ("interface.loader.text_error");
    }

    public static string LoaderGameStartingText()
    {
      return Localization.Translate ("interface.loader.text_game_starting");
    }

    public static string LoaderEnableMusicText()
    {
      return Localization.Translate ("interface.loader.text_enable_music");
    }

    public static string LoaderEnableMusicButtonText()
    {
      return Localization.Translate ("interface.loader.button_enable_music");
    }

    public static string LoaderDisableMusicButtonText()
    {
      return Localization.Translate ("interface.loader.button_disable_music");
    }

    public static string StartScreenTimeAllTimeStatText()
    {
      return Localization.Translate ("interface.startscreen.stat_time_alltime");
    }

    /// <summary>
    /// Fills {_location}. This is the same token as LocationUnlockedLocationText, but in a
    /// mission_description template.
    /// </summary>
    public static string MissionDescriptionLocationText(string _location)
    {
      string str = Localization.Translate ("interface.mission_description.text_location");
      str = str.Replace("{_location}", _location);
      return str;
    }

    /// <summary>
    /// Fills {_weather} with caller text. Translating a weather name, if needed, is left to the
    /// caller.
    /// </summary>
    public static string MissionDescriptionWeatherText(string _weather)
    {
      string str = Localization.Translate ("interface.mission_description.text_weather");
      str = str.Replace("{_weather}", _weather);
      return str;
    }

    public static string MissionDescriptionCouldBeObtainedText()
    {
      return Localization.Translate ("interface.mission_description.text_could_be_obtained");
    }

    public static string MissionDescriptionBonusesText()
    {
      return Localization.Translate ("interface.mission_description.text_bonuses");
    }

    public static string StartScreenComingSoonText()
    {
      return Localization.Translate ("interface.startscreen.text_comming_soon");
    }

    public static string ShopNeedMoreDonateLabelText()
    {
      return Localization.Translate ("interface.shop.need_more_donate_label");
    }

    /// <summary>
    /// The key segments here are spelled not_enouth, and the three accessors that follow use the
    /// same spelling. Copy the key as written when adding a neighbour.
    /// </summary>
    public static string ShopNotEnoughDonateCaptionText()
    {
      return Localization.Translate ("interface.shop.not_enouth_donate_caption");
    }

    /// <summary>
    /// Three replacements in a row. Because each token keeps its closing brace, replacing
    /// {_donate_value_} first does not touch {_donate_value_need_}: the two differ right after
    /// _donate_value_, where one has } and the other has need_}. Without the braces, the shorter
    /// name would match the start of the longer one and break the third Replace.
    /// </summary>
    public static string ShopNotEnoughDonateQuestionText (string _donate_item_, string _donate_value_, string _donate_value_need_)
    {
      string str = Localization.Translate ("interface.shop.not_enouth_donate_question");
      str = str.Replace("{_donate_item_}", _donate_item_);
      str = str.Replace("{_donate_value_}", _donate_value_);
      str = str.Replace("{_donate_value_need_}", _donate_value_need_);
      return str;
    }

    public static string ShopNotEnoughDonateNoButtonText()
    {
      return Localization.Translate ("interface.shop.not_enouth_donate_no");
    }

    public static string ShopNotEnoughDonateYesButtonText()
    {
      return Localization.Translate ("interface.shop.not_enouth_donate_yes");
    }

    /// <summary>
    /// Embeds caller text through {_text}. The argument is inserted as it is, with no second
    /// lookup, so already-translated text ends up inside the popup template unchanged.
    /// </summary>
    public static string AchievementsPopupText (string _text)
    {
      string str = Localization.Translate ("interface.achievements.popup_text");
      str = str.Replace("{_text}", _text);
      return str;
    }

    public static string ActionNoPlaceForTeleportationText()
    {
      return Localization.Translate ("interface.fightui.Action_NoPlaceForTeleportation");
    }

    public static string ActionNoRemoteMinesText()
    {
      return Localization.Translate ("interface.fightui.Action_NoRemoteMines");
    }

    /// <summary>
    /// The fight UI has two unit-state messages, not alive and hidden. A caption for the not-alive
    /// case, unitIsNotAlive_caption, is read by UnitIsNotAliveCaptionText further down.
    /// </summary>
    public static string UnitIsNotAliveText()
    {
      return Localization.Translate ("interface.fightui.unitIsNotAlive");
    }

    public static string UnitIsHiddenText()
    {
      return Localization.Translate ("interface.fightui.unitIsHided");
    }

    public static string ActionNoPlaceForBarrelText()
    {
      return Localization.Translate ("interface.fightui.Action_NoPlaceForBarrel");
    }

    /// <summary>
    /// Embeds the argument into the template through {_text_here_}. The argument itself is not
    /// looked up, so it shows exactly as passed.
    /// </summary>
    public static string TempNotLocalizedYetText(string _text_here_)
    {
      string str = Localization.Translate ("interface.temp.not_localizet_yet");
      str = str.Replace("{_text_here_}", _text_here_);
      return str;
    }

    public static string ActionNoLineOfSightByUnitText()
    {
      return Localization.Translate ("interface.fightui.Action_NoLOSByUnit");
    }

    public static string SoundAmbientText()
    {
      return Localization.Translate ("interface.options.sound_Ambient");
    }

    /// <summary>
    /// Mission description caption. The other mission_description texts (bonuses, antienergy, enemy
    /// level, required items, game mode, daily fight) are spread across the class.
    /// </summary>
    public static string MissionDescriptionCaptionText()
    {
      return Localization.Translate ("interface.mission_description.caption");
    }

    public static string MissionDescriptionBonusNotActivatedText()
    {
      return Localization.Translate ("interface.mission_description.text_bonus_not_activated");
    }

    /// <summary>
    /// Turn banners for enemy and player, team1 and team2, and _replay variants for enemy and
    /// player. All are plain lookups with no tokens.
    /// </summary>
    public static string PopupMessageEnemyTurnText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_enemy_turn");
    }

    public static string PopupMessagePlayerTurnText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_player_turn");
    }

    public static string PopupMessageTeam1TurnText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_team1_turn");
    }

    public static string PopupMessageTeam2TurnText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_team2_turn");
    }

    public static string PopupMessageEnemyTurnReplayText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_enemy_turn_replay");
    }

    public static string PopupMessagePlayerTurnReplayText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_player_turn_replay");
    }

    public static string QuestDialogOkButtonText()
    {
      return Localization.Translate ("interface.quest_dialog.button_ok");
    }

    public static string QuestDialogShowMeButtonText()
    {
      return Localization.Translate ("interface.quest_dialog.button_showme");
    }

    public static string UnitUpgradeCaptionText()
    {
      return Localization.Translate ("interface.unit_upgrade.caption");
    }

    /// <summary>
    /// Male form of the level-up line. UnitUpgradeNewLevelFemaleText further down reads
    /// new_level_female with the same {_Level_} token, so the caller picks the key by gender. The
    /// token starts with a capital L, and Replace is case sensitive.
    /// </summary>
    public static string UnitUpgradeNewLevelMaleText(string _Level_)
    {
      string str = Localization.Translate ("interface.unit_upgrade.new_level_male");
      str = str.Replace("{_Level_}", _Level_);
      return str;
    }

    public static string UnitUpgradeOkButtonText()
    {
      return Localization.Translate ("interface.unit_upgrade.button_ok");
    }

    public static string MapContextPlayButtonText()
    {
      return Localization.Translate ("interface.map_screen.button_context_play");
    }

    public static string MapContextShowMeButtonText()
    {
      return Localization.Translate ("interface.map_screen.button_context_showme");
    }

    public static string QuestDescriptionCaptionText()
    {
      return Localization.Translate ("interface.quest_description.caption");
    }

    public static string WeaponSelectCaptionText()
    {
      return Localization.Translate ("interface.weapon_select.caption");
    }

    public static string WeaponSelectShopButtonText()
    {
      return Localization.Translate ("interface.weapon_select.button_shop");
    }

    /// <summary>
    /// Weapon stat labels. Each distance label has a matching *ValueText method below that fills
    /// its number into a separate template, and damage gets a three-value template.
    /// </summary>
    public static string WeaponSelectStatsDistanceMinText()
    {
      return Localization.Translate ("interface.weapon_select.stats_distance_min");
    }

    public static string WeaponSelectStatsDistanceOptimalText()
    {
      return Localization.Translate ("interface.weapon_select.stats_distance_optimal");
    }

    public static string WeaponSelectStatsDistanceMaxText()
    {
      return Localization.Translate ("interface.weapon_select.stats_distance_max");
    }

    public static string WeaponSelectStatsDamageText()
    {
      return Localization.Translate ("interface.weapon_select.stats_damage");
    }

    public static string WeaponSelectStatsKnockbackText()
    {
      return Localization.Translate ("interface.weapon_select.stats_knockback");
    }

    /// <summary>
    /// Fills {_CloseDistance_}. The label from WeaponSelectStatsDistanceMinText and this value text
    /// are separate keys, so the caller places them side by side.
    /// </summary>
    public static string WeaponSelectStatsDistanceMinValueText(string _CloseDistance_)
    {
      string str = Localization.Translate ("interface.weapon_select.stats_distance_min_value");
      str = str.Replace("{_CloseDistance_}", _CloseDistance_);
      return str;
    }

    /// <summary>
    /// Optimal-distance value. It works like the min and max value methods, with its own token and
    /// key.
    /// </summary>
    public static string WeaponSelectStatsDistanceOptimalValueText(string _OptimalDistance_)
    {
      string str = Localization.Translate ("interface.weapon_select.stats_distance_optimal_value");
      str = str.Replace("{_OptimalDistance_}", _OptimalDistance_);
      return str;
    }

    public static string WeaponSelectStatsDistanceMaxValueText(string _FarDistance_)
    {
      string str = Localization.Translate ("interface.weapon_select.stats_distance_max_value");
      str = str.Replace("{_FarDistance_}", _FarDistance_);
      return str;
    }

    /// <summary>
    /// Fills the close, optimal and far damage figures in that order. With
    /// '{_CloseDistanceDamageMid_}/{_OptimalDistanceDamageMid_}/{_FarDistanceDamageMid_}' and '10',
    /// '15', '8', the result is '10/15/8'. Tokens are matched by name, so swapping two arguments at
    /// the call site swaps the numbers shown without any error.
    /// </summary>
    public static string WeaponSelectStatsDamageValueText (string _CloseDistanceDamageMid_, string _OptimalDistanceDamageMid_, string _FarDistanceDamageMid_)
    {
      string str = Localization.Translate ("interface.weapon_select.stats_damage_value");
      str = str.Replace("{_CloseDistanceDamageMid_}", _CloseDistanceDamageMid_);
      str = str.Replace("{_OptimalDistanceDamageMid_}", _OptimalDistanceDamageMid_);
      str = str.Replace("{_FarDistanceDamageMid_}", _FarDistanceDamageMid_);
      return str;
    }

    /// <summary>
    /// Button labels for select, selected and buy. An upgrade label, label_button_upgrade, is read
    /// by WeaponSelectUpgradeButtonText further down.
    /// </summary>
    public static string WeaponSelectSelectButtonText()
    {
      return Localization.Translate ("interface.weapon_select.label_button_select");
    }

    public static string WeaponSelectSelectedButtonText()
    {
      return Localization.Translate ("interface.weapon_select.label_button_selected");
    }

    public static string WeaponSelectBuyButtonText()
    {
      return Localization.Translate ("interface.weapon_select.label_button_buy");
    }

    public static string PopupMessageMissText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_miss");
    }

    public static string TutorialTaskCompletePopupText()
    {
      return Localization.Translate ("interface.tutorial.popup_task_complete");
    }

    public static string MissionCompletedRewardFailedText()
    {
      return Localization.Translate ("interface.mission_completed.text_reward_failed");
    }

    public static string AutofightResultsCaptionText()
    {
      return Localization.Translate ("interface.autofight.caption_results");
    }

    public static string ActionNeedMoveConfirmationText()
    {
      return Localization.Translate ("interface.fightui.Action_NeedMoveConfirmation");
    }

    public static string ActionTapToShotText()
    {
      return Localization.Translate ("interface.fightui.Action_TapToShot");
    }

    public static string EndTurnConfirmText()
    {
      return Localization.Translate ("interface.fightui.EndTurn_confirm");
    }

    public static string UnitIsNotAliveCaptionText()
    {
      return Localization.Translate ("interface.fightui.unitIsNotAlive_caption");
    }

    /// <summary>
    /// Bundle download prompt with yes and no buttons on the next two accessors. The choice itself
    /// is handled outside this class.
    /// </summary>
    public static string LoaderNeedBundlesDownloadText()
    {
      return Localization.Translate ("interface.loader.text_need_bundles_download");
    }

    public static string LoaderDownloadYesButtonText()
    {
      return Localization.Translate ("interface.loader.button_download_yes");
    }

    public static string LoaderDownloadNoButtonText()
    {
      return Localization.Translate ("interface.loader.button_download_no");
    }

    public static string AutofightAllUnitsSelectedText()
    {
      return Localization.Translate ("interface.autofight.text_all_units_selected");
    }

    public static string AutofightAvailableUnitsText()
    {
      return Localization.Translate ("interface.autofight.text_available_units");
    }

    /// <summary>
    /// Mission-units texts: team labels, the versus label and the available and no-available unit
    /// texts, plus change-squad and hire-more buttons further down.
    /// </summary>
    public static string MissionUnitsTeamPlayerText()
    {
      return Localization.Translate ("interface.mission_units.text_team_player");
    }

    public static string MissionUnitsTeamEnemyText()
    {
      return Localization.Translate ("interface.mission_units.text_team_enemy");
    }

    public static string MissionUnitsVsText()
    {
      return Localization.Translate ("interface.mission_units.text_VS");
    }

    public static string MissionUnitsAvailableUnitsText()
    {
      return Localization.Translate ("interface.mission_units.text_available_units");
    }

    /// <summary>
    /// Secret achievements have their own title and description keys, read in place of an
    /// achievement's real texts wherever the caller decides to hide them.
    /// </summary>
    public static string AchievementsSecretTitleText()
    {
      return Localization.Translate ("interface.achievements.secret_title");
    }

    public static string AchievementsSecretDescriptionText()
    {
      return Localization.Translate ("interface.achievements.secret_description");
    }

    public static string SkillLongDescriptionCloseButtonText()
    {
      return Localization.Translate ("interface.fightui.skill_longDescription_button_close");
    }

    public static string QuestDescriptionPlayButtonText()
    {
      return Localization.Translate ("interface.quest_description.button_play");
    }

    public static string QuestDescriptionShowMeButtonText()
    {
      return Localization.Translate ("interface.quest_description.button_showme");
    }

    public static string ShopNotAvailableYetText()
    {
      return Localization.Translate ("interface.shop.not_available_yet");
    }

    public static string ShopPriceFreeText()
    {
      return Localization.Translate ("interface.shop.price_free");
    }

    /// <summary>
    /// Fills {_timer_} with a preformatted time string. This method does not build the time; the
    /// DateShort* accessors below return unit labels a caller can use for that.
    /// </summary>
    public static string ShopLimitedOfferTimerText (string _timer_)
    {
      string str = Localization.Translate ("interface.shop.limited_offer_timer");
      str = str.Replace("{_timer_}", _timer_);
      return str;
    }

    public static string TutorialTryButtonText()
    {
      return Localization.Translate ("interface.tutorial.button_try");
    }

    /// <summary>
    /// Fills {_value_} for the debug money line. The same token name appears in
    /// MapAntiEnergyCaptionText, but in a separate template.
    /// </summary>
    public static string DebugMoneySpentText(string _value_)
    {
      string str = Localization.Translate ("interface.options.debug_money_spent");
      str = str.Replace("{_value_}", _value_);
      return str;
    }

    public static string MissionUnitsNoAvailableUnitsText()
    {
      return Localization.Translate ("interface.mission_units.text_no_available_units");
    }

    /// <summary>
    /// Unit labels for days, hours, minutes and seconds, and a minus sign, returned bare. Building
    /// a duration from them is left to the caller.
    /// </summary>
    public static string DateShortDaysText()
    {
      return Localization.Translate ("interface.date.ShortDays");
    }

    public static string DateShortHoursText()
    {
      return Localization.Translate ("interface.date.ShortHours");
    }

    public static string DateShortMinutesText()
    {
      return Localization.Translate ("interface.date.ShortMinutes");
    }

    public static string DateShortSecondsText()
    {
      return Localization.Translate ("interface.date.ShortSeconds");
    }

    public static string DateMinusText()
    {
      return Localization.Translate ("interface.date.Minus");
    }

    public static string TutorialUnitSelectionText()
    {
      return Localization.Translate ("interface.tutorial.unit_selection");
    }

    /// <summary>
    /// First-blood popups use four keys, one per gender pair in the key suffix: male_male,
    /// male_female, female_male and female_female. The caller picks the method, and all four fill
    /// {_killer_} and then {_victim_}. For '{_killer_} drew first blood on {_victim_}' with 'Scout'
    /// and 'Sniper', the result is 'Scout drew first blood on Sniper'.
    /// </summary>
    public static string PopupMessageFirstBloodMaleMaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_firstblood_male_male");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageFirstBloodMaleFemaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_firstblood_male_female");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageFirstBloodFemaleMaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_firstblood_female_male");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageFirstBloodFemaleFemaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_firstblood_female_female");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    /// <summary>
    /// Kill popups repeat the four-way gender split with the same two tokens. Here the methods run
    /// male_male, female_male, male_female, female_female, so go by the key suffix rather than
    /// position when choosing one.
    /// </summary>
    public static string PopupMessageKillMaleMaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_male_male");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageKillFemaleMaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_female_male");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageKillMaleFemaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_male_female");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageKillFemaleFemaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_female_female");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    /// <summary>
    /// The kill_exp keys have the same tokens and gender split as the plain kill popups, but
    /// separate templates.
    /// </summary>
    public static string PopupMessageKillExpMaleMaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_exp_male_male");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageKillExpMaleFemaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_exp_male_female");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageKillExpFemaleMaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_exp_female_male");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    public static string PopupMessageKillExpFemaleFemaleText (string _killer_, string _victim_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_exp_female_female");
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_victim_}", _victim_);
      return str;
    }

    /// <summary>
    /// Loot kill popups take the victim first, then the killer, then the loot, while the kill and
    /// first-blood methods take the killer first. Substitution goes by token name, so passing the
    /// killer first here would show the names swapped. With 'Sniper', 'Scout', 'Medkit' and
    /// '{_killer_} took {_loot_} from {_victim_}', the three steps end at 'Scout took Medkit from
    /// Sniper'.
    /// </summary>
    public static string PopupMessageKillLootMaleMaleText (string _victim_, string _killer_, string _loot_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_loot_male_male");
      str = str.Replace("{_victim_}", _victim_);
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_loot_}", _loot_);
      return str;
    }

    public static string PopupMessageKillLootFemaleMaleText (string _victim_, string _killer_, string _loot_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_loot_female_male");
      str = str.Replace("{_victim_}", _victim_);
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_loot_}", _loot_);
      return str;
    }

    public static string PopupMessageKillLootMaleFemaleText (string _victim_, string _killer_, string _loot_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_loot_male_female");
      str = str.Replace("{_victim_}", _victim_);
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_loot_}", _loot_);
      return str;
    }

    public static string PopupMessageKillLootFemaleFemaleText (string _victim_, string _killer_, string _loot_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_kill_loot_female_female");
      str = str.Replace("{_victim_}", _victim_);
      str = str.Replace("{_killer_}", _killer_);
      str = str.Replace("{_loot_}", _loot_);
      return str;
    }

    /// <summary>
    /// Both killyourself methods fill only {_killer_}. A template that also named {_victim_} would
    /// keep that token text in the output.
    /// </summary>
    public static string PopupMessageKillYourselfFemaleText (string _killer_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_killyourself_female");
      str = str.Replace("{_killer_}", _killer_);
      return str;
    }

    public static string PopupMessageKillYourselfMaleText(string _killer_)
    {
      string str = Localization.Translate ("interface.fightui.PopupMessage_killyourself_male");
      str = str.Replace("{_killer_}", _killer_);
      return str;
    }

    public static string PopupMessageReliefAimDropText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_relief_aim_drop");
    }

    public static string PopupMessageSecondChanceText()
    {
      return Localization.Translate ("interface.fightui.PopupMessage_second_chance");
    }

    /// <summary>
    /// Units-screen labels for the current weapon and XP to level up. A templated XP text,
    /// UnitsXpToNextLevelText, appears further down with two tokens.
    /// </summary>
    public static string UnitsCurrentWeaponText()
    {
      return Localization.Translate ("interface.units_screen.text_current_weapon");
    }

    public static string UnitsXpToLevelUpText()
    {
      return Localization.Translate ("interface.units_screen.text_xp_to_levelup");
    }

    public static string CityUnlockShowMeButtonText()
    {
      return Localization.Translate ("interface.city_unlock_screen.button_showme");
    }

    /// <summary>
    /// Fills {_city_name_} with caller text. Translating the city name, if needed, happens before
    /// this call.
    /// </summary>
    public static string CityUnlockRequiredToUnlockText(string _city_name_)
    {
      string str = Localization.Translate ("interface.city_unlock_screen.text_required_to_unlock");
      str = str.Replace("{_city_name_}", _city_name_);
      return str;
    }

    public static string MainMenuFriendsButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_friends");
    }

    /// <summary>
    /// Fills the item, then the count. MissionDescriptionRequiredNewText further down reads a
    /// different key and fills {_count_} and {_have_}, and MissionDescriptionRequiredEmptyText
    /// reads a key with no tokens. All three are independent lookups.
    /// </summary>
    public static string MissionDescriptionRequiredText (string _item_, string _count_)
    {
      string str = Localization.Translate ("interface.mission_description.text_required");
      str = str.Replace("{_item_}", _item_);
      str = str.Replace("{_count_}", _count_);
      return str;
    }

    /// <summary>
    /// Fills {_gamemode_}. The mission type names read by the MissionName accessors are one
    /// possible source for the argument, but this method does not call them.
    /// </summary>
    public static string MissionDescriptionGameModeText(string _gamemode_)
    {
      string str = Localization.Translate ("interface.mission_description.text_gamemode");
      str = str.Replace("{_gamemode_}", _gamemode_);
      return str;
    }

    public static string MissionDescriptionRequiredEmptyText()
    {
      return Localization.Translate ("interface.mission_description.text_required_empty");
    }

    public static string MissionDescriptionDailyFightText()
    {
      return Localization.Translate ("interface.mission_description.text_daily_fight");
    }

    /// <summary>
    /// Shop refusal popups: rejected, required unit level with a {_unitlevel_} token, not
    /// available, and required quest. Only the unit-level one takes an argument.
    /// </summary>
    public static string ShopPopupRejectedText()
    {
      return Localization.Translate ("interface.shop.popup_text_rejected");
    }

    public static string ShopPopupRequiredUnitLevelText(string _unitlevel_)
    {
      string str = Localization.Translate ("interface.shop.popup_text_required_unitlevel");
      str = str.Replace("{_unitlevel_}", _unitlevel_);
      return str;
    }

    public static string ShopPopupNotAvailableText()
    {
      return Localization.Translate ("interface.shop.popup_text_not_available");
    }

    public static string ShopPopupRequiredQuestText()
    {
      return Localization.Translate ("interface.shop.popup_text_required_quest");
    }

    public static string WeaponSelectCurrentWeaponText()
    {
      return Localization.Translate ("interface.weapon_select.text_current_weapon");
    }

    /// <summary>
    /// {_level_} here has a trailing underscore, so it is a different token from {_level} in
    /// MapLocationLevelText. Each method must use the form its own template contains.
    /// </summary>
    public static string WeaponSelectRequiredUnitLevelText(string _level_)
    {
      string str = Localization.Translate ("interface.weapon_select.label_required_unit_level");
      str = str.Replace("{_level_}", _level_);
      return str;
    }

    public static string WeaponSelectNotFoundInShopText()
    {
      return Localization.Translate ("interface.weapon_select.label_not_found_in_shop");
    }

    public static string WeaponSelectUpgradeButtonText()
    {
      return Localization.Translate ("interface.weapon_select.label_button_upgrade");
    }

    /// <summary>
    /// Fills {_skill_name_} with caller text. The skill name is not looked up here.
    /// </summary>
    public static string TutorialSkillLockedText(string _skill_name_)
    {
      string str = Localization.Translate ("interface.tutorial.skill_locked");
      str = str.Replace("{_skill_name_}", _skill_name_);
      return str;
    }

    public static string TutorialWaitingForEnemyText()
    {
      return Localization.Translate ("interface.tutorial.waiting_for_enemy");
    }

    /// <summary>
    /// Loot window texts for the title, description, items label and close button, each a plain
    /// lookup.
    /// </summary>
    public static string FightUiLootTitleText()
    {
      return Localization.Translate ("interface.fightui_loot.title");
    }

    public static string FightUiLootDescriptionText()
    {
      return Localization.Translate ("interface.fightui_loot.description");
    }

    public static string FightUiLootItemsText()
    {
      return Localization.Translate ("interface.fightui_loot.items");
    }

    public static string FightUiLootCloseButtonText()
    {
      return Localization.Translate ("interface.fightui_loot.button_close");
    }

    public static string MissionCompletedDescriptionFailedText()
    {
      return Localization.Translate ("interface.mission_completed.description_failed");
    }

    public static string ShopWeaponBuyWindowCaptionText()
    {
      return Localization.Translate ("interface.shop.weapon_buy_window_caption");
    }

    public static string ShopWeaponBuyBackButtonText()
    {
      return Localization.Translate ("interface.shop.weapon_buy_button_back");
    }

    /// <summary>
    /// Downloader error texts, one plain key per named case under
    /// interface.loader.downloader_error, with an Unknown case below that embeds an error string.
    /// Mapping an error value to one of these methods is left to the caller.
    /// </summary>
    public static string LoaderDownloaderErrorNoneText()
    {
      return Localization.Translate ("interface.loader.downloader_error.None");
    }

    public static string LoaderDownloaderErrorAlreadyDownloadingText()
    {
      return Localization.Translate ("interface.loader.downloader_error.AlreadyDownloading");
    }

    public static string LoaderDownloaderErrorCantDownloadCacheInfoText()
    {
      return Localization.Translate ("interface.loader.downloader_error.CantDownloadCacheInfo");
    }

    public static string LoaderDownloaderErrorInvalidCachePathText()
    {
      return Localization.Translate ("interface.loader.downloader_error.InvalidCachePath");
    }

    public static string LoaderDownloaderErrorCantWriteCacheInfoText()
    {
      return Localization.Translate ("interface.loader.downloader_error.CantWriteCacheInfo");
    }

    public static string LoaderDownloaderErrorNetworkUnreachableText()
    {
      return Localization.Translate ("interface.loader.downloader_error.NetworkUnreachable");
    }

    public static string LoaderDownloaderErrorUserCanceledText()
    {
      return Localization.Translate ("interface.loader.downloader_error.UserCanceled");
    }

    public static string LoaderDownloaderErrorDownloadText()
    {
      return Localization.Translate ("interface.loader.downloader_error.DownloadError");
    }

    /// <summary>
    /// Fills {_error_} with the caller's string as given. Nothing here shortens or escapes it, so
    /// long or multi-line error text ends up in the message unchanged.
    /// </summary>
    public static string LoaderDownloaderErrorUnknownText(string _error_)
    {
      string str = Localization.Translate ("interface.loader.downloader_error.Unknown");
      str = str.Replace("{_error_}", _error_);
      return str;
    }

    /// <summary>
    /// Loader recovery buttons for trying again or starting as is, shown alongside whichever error
    /// text the caller chose.
    /// </summary>
    public static string LoaderTryAgainButtonText()
    {
      return Localization.Translate ("interface.loader.button_try_again");
    }

    public static string LoaderStartAsIsButtonText()
    {
      return Localization.Translate ("interface.loader.button_start_as_is");
    }

    public static string MissionCompletedUnitWoundedText()
    {
      return Localization.Translate ("interface.mission_completed.text_unit_wounded");
    }

    public static string MissionCompletedUnitAliveText()
    {
      return Localization.Translate ("interface.mission_completed.text_unit_alive");
    }

    public static string WaitPleaseText()
    {
      return Localization.Translate ("interface.wait.text_wait_please");
    }

    public static string StartScreenDailyFightButtonText()
    {
      return Localization.Translate ("interface.startscreen.button_daily_fight");
    }

    /// <summary>
    /// Daily fight timer. It fills {_timer_}, the same token as ShopLimitedOfferTimerText and
    /// MapArenaTimerText, each in its own template.
    /// </summary>
    public static string StartScreenDailyFightTimerText(string _timer_)
    {
      string str = Localization.Translate ("interface.startscreen.timer_daily_fight");
      str = str.Replace("{_timer_}", _timer_);
      return str;
    }

    /// <summary>
    /// Fills {_teamlevel_}, written all in lower case. MapTeamLevelCaptionMaxText below is the
    /// variant with no tokens.
    /// </summary>
    public static string MapTeamLevelCaptionText(string _teamlevel_)
    {
      string str = Localization.Translate ("interface.map_screen.team_level_caption");
      str = str.Replace("{_teamlevel_}", _teamlevel_);
      return str;
    }

    /// <summary>
    /// {_value_} is not a substring of {_maxvalue_}: the longer token contains value_}, but
    /// preceded by max rather than {_. The first Replace therefore leaves the second token whole.
    /// '{_value_}/{_maxvalue_}' with '3' and '10' gives '3/10'.
    /// </summary>
    public static string MapAntiEnergyCaptionText (string _value_, string _maxvalue_)
    {
      string str = Localization.Translate ("interface.map_screen.antienergy_caption");
      str = str.Replace("{_value_}", _value_);
      str = str.Replace("{_maxvalue_}", _maxvalue_);
      return str;
    }

    public static string MapTeamLevelCaptionMaxText()
    {
      return Localization.Translate ("interface.map_screen.team_level_caption_max");
    }

    public static string MapMenuButtonText()
    {
      return Localization.Translate ("interface.map_screen.button_menu");
    }

    public static string MainMenuQuestsButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_quests");
    }

    /// <summary>
    /// Fills {_level_}, the same token WeaponSelectRequiredUnitLevelText uses, in a shop template.
    /// </summary>
    public static string ShopLockedByLevelText(string _level_)
    {
      string str = Localization.Translate ("interface.shop.locked_by_level");
      str = str.Replace("{_level_}", _level_);
      return str;
    }

    public static string QuestRewardCaptionText()
    {
      return Localization.Translate ("interface.quest_reward.caption");
    }

    public static string QuestRewardDefaultText()
    {
      return Localization.Translate ("interface.quest_reward.default_text ");
    }

    public static string QuestRewardLocationText()
    {
      return Localization.Translate ("interface.quest_reward.location_text");
    }

    /// <summary>
    /// Fills {_questname_}. QuestRewardTaskCompleteText further down uses the same token in the
    /// task_complete_text key.
    /// </summary>
    public static string QuestRewardQuestCompleteText(string _questname_)
    {
      string str = Localization.Translate ("interface.quest_reward.quest_complete_text");
      str = str.Replace("{_questname_}", _questname_);
      return str;
    }

    public static string QuestRewardUnitObtainFemaleText()
    {
      return Localization.Translate ("interface.quest_reward.unit_obtain_female ");
    }

    public static string QuestRewardUnitObtainMaleText()
    {
      return Localization.Translate ("interface.quest_reward.unit_obtain_male");
    }

    /// <summary>
    /// Unit unlock texts in female and male forms. The matching unit_obtain pair sits just above,
    /// so the caller chooses among four keys by gender and by obtain or unlock.
    /// </summary>
    public static string QuestRewardUnitUnlockFemaleText()
    {
      return Localization.Translate ("interface.quest_reward.unit_unlock_text_female");
    }

    public static string QuestRewardUnitUnlockMaleText()
    {
      return Localization.Translate ("interface.quest_reward.unit_unlock_text_male");
    }

    public static string MainMenuInventoryButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_inventory");
    }

    public static string ControlsShowStepGridText()
    {
      return Localization.Translate ("interface.options.controls_text_show_step_grid");
    }

    public static string InventoryToShopButtonText()
    {
      return Localization.Translate ("interface.inventory.button_to_shop");
    }

    public static string InventoryFarmItButtonText()
    {
      return Localization.Translate ("interface.inventory.button_farm_it");
    }

    /// <summary>
    /// Fills {_items_count_}. InventoryQuantityNoText below reads a key with no tokens. A template
    /// 'x{_items_count_}' with '5' gives 'x5'.
    /// </summary>
    public static string InventoryQuantityText(string _items_count_)
    {
      string str = Localization.Translate ("interface.inventory.text_qty");
      str = str.Replace("{_items_count_}", _items_count_);
      return str;
    }

    public static string InventoryQuantityNoText()
    {
      return Localization.Translate ("interface.inventory.text_qty_no");
    }

    /// <summary>
    /// Fills {_unit_level_}. It differs from {_unitlevel_}, which the shop and XP templates use, by
    /// its middle underscore.
    /// </summary>
    public static string UnitsUnitLevelText(string _unit_level_)
    {
      string str = Localization.Translate ("interface.units_screen.text_unit_level");
      str = str.Replace("{_unit_level_}", _unit_level_);
      return str;
    }

    /// <summary>
    /// Locked-location texts for the caption, description and close button, all plain lookups.
    /// </summary>
    public static string LockedLocationCaptionText()
    {
      return Localization.Translate ("interface.locked_location.caption");
    }

    public static string LockedLocationDescriptionText()
    {
      return Localization.Translate ("interface.locked_location.text_description");
    }

    public static string LockedLocationCloseButtonText()
    {
      return Localization.Translate ("interface.locked_location.button_close");
    }

    /// <summary>
    /// Three unit-upgrade methods fill the same {_weapon_name_} token into different keys: new
    /// weapon available, weapon upgrade available and current weapon.
    /// UnitUpgradeWeaponObsoleteText, which sits among them, takes none.
    /// </summary>
    public static string UnitUpgradeNewWeaponAvailableText(string _weapon_name_)
    {
      string str = Localization.Translate ("interface.unit_upgrade.text_new_weapon_available");
      str = str.Replace("{_weapon_name_}", _weapon_name_);
      return str;
    }

    public static string UnitUpgradeWeaponUpgradeAvailableText(string _weapon_name_)
    {
      string str = Localization.Translate ("interface.unit_upgrade.text_weapon_upgrade_available");
      str = str.Replace("{_weapon_name_}", _weapon_name_);
      return str;
    }

    public static string UnitUpgradeWeaponObsoleteText()
    {
      return Localization.Translate ("interface.unit_upgrade.text_weapon_obsolete");
    }

    public static string UnitUpgradeCurrentWeaponText(string _weapon_name_)
    {
      string str = Localization.Translate ("interface.unit_upgrade.text_current_weapon");
      str = str.Replace("{_weapon_name_}", _weapon_name_);
      return str;
    }

    public static string ShopUnitInfoWindowCaptionText()
    {
      return Localization.Translate ("interface.shop_unit_info_window.caption");
    }

    public static string TeamLevelUpCaptionText()
    {
      return Localization.Translate ("interface.team_levelup.caption");
    }

    /// <summary>
    /// {_teamLevel_} has a capital L in the middle. A template written {_teamlevel_}, the form
    /// MapTeamLevelCaptionText uses, would not be replaced here.
    /// </summary>
    public static string TeamLevelUpDescriptionText(string _teamLevel_)
    {
      string str = Localization.Translate ("interface.team_levelup.description");
      str = str.Replace("{_teamLevel_}", _teamLevel_);
      return str;
    }

    public static string TeamLevelUpOkButtonText()
    {
      return Localization.Translate ("interface.team_levelup.button_ok");
    }

    public static string InventoryCaptionText()
    {
      return Localization.Translate ("interface.inventory.caption");
    }

    /// <summary>
    /// Same {_team_level_} token as MapArenaNotAvailableText, but read from a start-screen key
    /// instead of a map-screen one.
    /// </summary>
    public static string StartScreenArenaNotAvailableText(string _team_level_)
    {
      string str = Localization.Translate ("interface.startscreen.text_arena_not_available");
      str = str.Replace("{_team_level_}", _team_level_);
      return str;
    }

    /// <summary>
    /// Fills {_mission_mode_}. A translated mode name, such as one from the MissionName accessors,
    /// has to be passed in by the caller.
    /// </summary>
    public static string MapFastQuestModeText(string _mission_mode_)
    {
      string str = Localization.Translate ("interface.map_screen.fastquest_mode");
      str = str.Replace("{_mission_mode_}", _mission_mode_);
      return str;
    }

    /// <summary>
    /// Advanced tutorial prompts for showing quests, starting a quest and, further down, showing
    /// antienergy and an OK button.
    /// </summary>
    public static string TutorialAdvancedShowQuestsText()
    {
      return Localization.Translate ("interface.tutorial.advanced_show_quests");
    }

    public static string TutorialAdvancedStartQuestText()
    {
      return Localization.Translate ("interface.tutorial.advanced_start_quest");
    }

    public static string NotifyAntiEnergyDownText()
    {
      return Localization.Translate ("interface.notify_messages.antienergy_down");
    }

    public static string NotifyArenaAvailableText()
    {
      return Localization.Translate ("interface.notify_messages.arena_available");
    }

    public static string EndTurnConfirmActionPointsText()
    {
      return Localization.Translate ("interface.fightui.EndTurn_confirm_actionpoints");
    }

    public static string ActionNotEnoughActionPointsUnitText()
    {
      return Localization.Translate ("interface.fightui.Action_NotEnoughActionPoints_unit");
    }

    public static string OptionsMissionTabText()
    {
      return Localization.Translate ("interface.options.mission_tab");
    }

    /// <summary>
    /// Fills {_percent_}. Any percent sign comes from the template or the argument, not from this
    /// method. A template '+{_percent_}%' with '10' gives '+10%'.
    /// </summary>
    public static string UnitUpgradeSkillDamageIncreasedText(string _percent_)
    {
      string str = Localization.Translate ("interface.unit_upgrade.text_skill_damage_increased");
      str = str.Replace("{_percent_}", _percent_);
      return str;
    }

    /// <summary>
    /// Debug toggles under interface.options.debug_. Each label has its own accessor.
    /// </summary>
    public static string DebugDebugViewText()
    {
      return Localization.Translate ("interface.options.debug_debug_view");
    }

    public static string DebugAutofightText()
    {
      return Localization.Translate ("interface.options.debug_autofight");
    }

    public static string DebugAutoQuestsNoMoneyText()
    {
      return Localization.Translate ("interface.options.debug_auto_quests_nomoney");
    }

    public static string DebugAutoQuestsMoneyText()
    {
      return Localization.Translate ("interface.options.debug_auto_quests_money");
    }

    public static string DebugShowDebugContentText()
    {
      return Localization.Translate ("interface.options.debug_show_debug_content");
    }

    public static string DebugShowDebugButtonsText()
    {
      return Localization.Translate ("interface.options.debug_show_debug_buttons");
    }

    public static string StartScreenGameTitleText()
    {
      return Localization.Translate ("interface.startscreen.text_game_title");
    }

    public static string DebugShowSkillsApText()
    {
      return Localization.Translate ("interface.options.debug_show_skills_ap");
    }

    public static string DebugShowShotsQuantityText()
    {
      return Localization.Translate ("interface.options.debug_show_shots_qty");
    }

    public static string ResetAntiEnergyCaptionText()
    {
      return Localization.Translate ("interface.reset_antienergy.caption");
    }

    /// <summary>
    /// Fills the item name, then the quantity. The price text for the same dialog is read by
    /// ResetAntiEnergyPriceText further down, with its own token.
    /// </summary>
    public static string ResetAntiEnergyResetText (string _item_name_, string _item_qty_)
    {
      string str = Localization.Translate ("interface.reset_antienergy.text_reset_antienergy");
      str = str.Replace("{_item_name_}", _item_name_);
      str = str.Replace("{_item_qty_}", _item_qty_);
      return str;
    }

    public static string ResetAntiEnergyResetButtonText()
    {
      return Localization.Translate ("interface.reset_antienergy.button_reset");
    }

    public static string ResetAntiEnergyNotResetButtonText()
    {
      return Localization.Translate ("interface.reset_antienergy.button_not_reset");
    }

    public static string MissionDescriptionAntiEnergyText()
    {
      return Localization.Translate ("interface.mission_description.text_antienergy");
    }

    public static string MissionDescriptionEnemyLevelIncreasedText()
    {
      return Localization.Translate ("interface.mission_description.text_enemy_level_increased");
    }

    public static string LootBoxesCaptionText()
    {
      return Localization.Translate ("interface.lootboxes.caption");
    }

    public static string MissionCompletedUnitNeedWeaponUpgradeText()
    {
      return Localization.Translate ("interface.mission_completed.text_unit_need_weapon_upgrade");
    }

    public static string MissionCompletedWeaponObsoleteText()
    {
      return Localization.Translate ("interface.mission_completed.text_weapon_obsolete");
    }

    /// <summary>
    /// Female counterpart of UnitUpgradeNewLevelMaleText, with the same {_Level_} token and the
    /// same replacement step.
    /// </summary>
    public static string UnitUpgradeNewLevelFemaleText(string _Level_)
    {
      string str = Localization.Translate ("interface.unit_upgrade.new_level_female");
      str = str.Replace("{_Level_}", _Level_);
      return str;
    }

    /// <summary>
    /// Multiplayer texts under interface.multiplayer begin here. They come in subgroups: main,
    /// new_duel, units, fightui, requirements, errors and select_opponent.
    /// </summary>
    public static string MultiplayerMainCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.caption");
    }

    public static string MultiplayerMainNewDuelButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.button_new_duel");
    }

    public static string MultiplayerMainAcceptDuelButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.button_accept_duel");
    }

    public static string MultiplayerNewDuelTitleText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.title");
    }

    public static string MultiplayerNewDuelLocationText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.text_location");
    }

    public static string MultiplayerNewDuelLightModeText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.text_lightmode");
    }

    public static string MultiplayerNewDuelInviteFriendButtonText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.button_invite_friend");
    }

    /// <summary>
    /// The new_duel def_text keys cover selecting a map, no maps available and selecting a
    /// light-mode map. All three are plain lookups.
    /// </summary>
    public static string MultiplayerNewDuelSelectMapText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.def_text_select_map");
    }

    public static string MultiplayerNewDuelNoMapsAvailableText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.def_text_no_maps_available");
    }

    public static string MultiplayerNewDuelSelectLightModeMapText()
    {
      return Localization.Translate ("interface.multiplayer.new_duel.def_text_select_lightmode_map");
    }

    public static string MultiplayerUnitsTitleText()
    {
      return Localization.Translate ("interface.multiplayer.units.title");
    }

    public static string MultiplayerUnitsInSquadText()
    {
      return Localization.Translate ("interface.multiplayer.units.text_units_in_squad");
    }

    public static string MultiplayerUnitsAvailableText()
    {
      return Localization.Translate ("interface.multiplayer.units.text_units_available");
    }

    public static string MultiplayerUnitsConfirmButtonText()
    {
      return Localization.Translate ("interface.multiplayer.units.buttoN_confirm");
    }

    /// <summary>
    /// Fills {_questname_}, as QuestRewardQuestCompleteText does, but from the task_complete_text
    /// key.
    /// </summary>
    public static string QuestRewardTaskCompleteText(string _questname_)
    {
      string str = Localization.Translate ("interface.quest_reward.task_complete_text");
      str = str.Replace("{_questname_}", _questname_);
      return str;
    }

    public static string TutorialAdvancedShowAntiEnergyText()
    {
      return Localization.Translate ("interface.tutorial.advanced_show_antienergy");
    }

    public static string MultiplayerMainWaitOpponentsActionText()
    {
      return Localization.Translate ("interface.multiplayer.main.wait_opponents_action");
    }

    public static string LootBoxesOkButtonText()
    {
      return Localization.Translate ("interface.lootboxes.button_ok");
    }

    public static string MultiplayerMainWaitOpponentsActionTitleText()
    {
      return Localization.Translate ("interface.multiplayer.main.wait_opponents_action_title");
    }

    public static string MainMenuPvpButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_pvp");
    }

    public static string StartScreenOptionsButtonText()
    {
      return Localization.Translate ("interface.startscreen.button_options");
    }

    /// <summary>
    /// Fight UI stat labels and the end-turn buttons. The end-turn confirm texts appear elsewhere,
    /// under EndTurn_confirm keys.
    /// </summary>
    public static string FightUiPortraitActionPointsText()
    {
      return Localization.Translate ("interface.fightui.stat_portret_action_points");
    }

    public static string FightUiSkillActionPointsText()
    {
      return Localization.Translate ("interface.fightui.stat_skill_action_points");
    }

    public static string FightUiEndTurnButtonText()
    {
      return Localization.Translate ("interface.fightui.button_end_turn");
    }

    public static string FightUiEndTurnConfirmButtonText()
    {
      return Localization.Translate ("interface.fightui.button_end_turn_confirm");
    }

    /// <summary>
    /// Auto-fight mode labels, one accessor per mode name. No method here takes a mode and picks
    /// the key, so a new mode needs a new accessor.
    /// </summary>
    public static string DebugAutoFightModePlayerVsAiText()
    {
      return Localization.Translate ("interface.options.debug_autofightmode_PlayerVsAi");
    }

    public static string DebugAutoFightModePlayerVsAiDebugText()
    {
      return Localization.Translate ("interface.options.debug_autofightmode_PlayerVsAiDebug");
    }

    public static string DebugAutoFightModePlayerVsPlayerText()
    {
      return Localization.Translate ("interface.options.debug_autofightmode_PlayerVsPlayer");
    }

    public static string DebugAutoFightModeAiVsAiText()
    {
      return Localization.Translate ("interface.options.debug_autofightmode_AiVsAi");
    }

    public static string DebugAutoFightModeAiVsAiManyTimesText()
    {
      return Localization.Translate ("interface.options.debug_autofightmode_AiVsAiManyTimes");
    }

    public static string DebugAutoFightModeMultiplayerText()
    {
      return Localization.Translate ("interface.options.debug_autofightmode_Multiplayer");
    }

    public static string MainMenuCitiesButtonText()
    {
      return Localization.Translate ("interface.mainmenu.button_cities");
    }

    public static string MapAntiEnergyCaptionShortText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_caption_short");
    }

    public static string MapArenaFightText()
    {
      return Localization.Translate ("interface.map_screen.text_arena_fight");
    }

    /// <summary>
    /// Fills {_team_level_} in the map-screen variant of the arena notice.
    /// </summary>
    public static string MapArenaNotAvailableText(string _team_level_)
    {
      string str = Localization.Translate ("interface.map_screen.text_arena_not_available");
      str = str.Replace("{_team_level_}", _team_level_);
      return str;
    }

    /// <summary>
    /// Arena timer. It fills {_timer_} with a string the caller has already formatted.
    /// </summary>
    public static string MapArenaTimerText(string _timer_)
    {
      string str = Localization.Translate ("interface.map_screen.text_arena_timer");
      str = str.Replace("{_timer_}", _timer_);
      return str;
    }

    /// <summary>
    /// Mission bonus select texts: fight, bonuses, activate and deactivate buttons, and status
    /// texts. The count and buy texts fill {_count_}.
    /// </summary>
    public static string MissionBonusSelectFightButtonText()
    {
      return Localization.Translate ("interface.mission_bonus_select.button_fight");
    }

    public static string MissionBonusSelectBonusesButtonText()
    {
      return Localization.Translate ("interface.mission_bonus_select.button_bonuses");
    }

    public static string MissionBonusSelectActivateButtonText()
    {
      return Localization.Translate ("interface.mission_bonus_select.button_activate");
    }

    public static string MissionBonusSelectDeactivateButtonText()
    {
      return Localization.Translate ("interface.mission_bonus_select.button_deactivate");
    }

    public static string MissionBonusSelectActivatedText()
    {
      return Localization.Translate ("interface.mission_bonus_select.text_activated");
    }

    /// <summary>
    /// {_count_} appears in several templates (bonus count, bonus buy, reward item count, required
    /// items and the team level donate text). Each method fills only its own key, so the shared
    /// token name links nothing between them.
    /// </summary>
    public static string MissionBonusSelectCountText(string _count_)
    {
      string str = Localization.Translate ("interface.mission_bonus_select.text_count");
      str = str.Replace("{_count_}", _count_);
      return str;
    }

    public static string MissionBonusSelectNoneText()
    {
      return Localization.Translate ("interface.mission_bonus_select.text_none");
    }

    /// <summary>
    /// Social labels for Facebook, Game Center and Google Plus. Each service has title, sign-in,
    /// logout, status-on and status-off keys, with one accessor per key and no selection by
    /// service.
    /// </summary>
    public static string SocialTitleText()
    {
      return Localization.Translate ("interface.options.social_title");
    }

    public static string SocialFacebookTitleText()
    {
      return Localization.Translate ("interface.options.social_fb_title");
    }

    public static string SocialIosGameCenterTitleText()
    {
      return Localization.Translate ("interface.options.social_iosgc_title");
    }

    public static string SocialGooglePlusTitleText()
    {
      return Localization.Translate ("interface.options.social_googleplus_title");
    }

    public static string SocialFacebookSignInButtonText()
    {
      return Localization.Translate ("interface.options.social_fb_button_signin");
    }

    public static string SocialFacebookLogoutButtonText()
    {
      return Localization.Translate ("interface.options.social_fb_button_logout");
    }

    public static string SocialFacebookStatusOnText()
    {
      return Localization.Translate ("interface.options.social_fb_status_on");
    }

    public static string SocialFacebookStatusOffText()
    {
      return Localization.Translate ("interface.options.social_fb_status_off");
    }

    public static string SocialIosGameCenterLogoutButtonText()
    {
      return Localization.Translate ("interface.options.social_iosgc_button_logout");
    }

    public static string SocialIosGameCenterSignInButtonText()
    {
      return Localization.Translate ("interface.options.social_iosgc_button_signin");
    }

    public static string SocialIosGameCenterStatusOnText()
    {
      return Localization.Translate ("interface.options.social_iosgc_status_on");
    }

    public static string SocialIosGameCenterStatusOffText()
    {
      return Localization.Translate ("interface.options.social_iosgc_status_off");
    }

    public static string SocialGooglePlusLogoutButtonText()
    {
      return Localization.Translate ("interface.options.social_googleplus_button_logout");
    }

    public static string SocialGooglePlusSignInButtonText()
    {
      return Localization.Translate ("interface.options.social_googleplus_button_signin");
    }

    public static string SocialGooglePlusStatusOnText()
    {
      return Localization.Translate ("interface.options.social_googleplus_status_on");
    }

    public static string SocialGooglePlusStatusOffText()
    {
      return Localization.Translate ("interface.options.social_googleplus_status_off");
    }

    public static string CheatsKillAllSoftButtonText()
    {
      return Localization.Translate ("interface.options.cheats_button_kill_all_soft");
    }

    /// <summary>
    /// Social login prompt texts for Game Center and Google Plus and a shared sign-in button. No
    /// Facebook text appears in this group.
    /// </summary>
    public static string SocialLoginTitleText()
    {
      return Localization.Translate ("interface.social_login.title");
    }

    public static string SocialLoginIosGameCenterText()
    {
      return Localization.Translate ("interface.social_login.text_iosgc");
    }

    public static string SocialLoginGooglePlusText()
    {
      return Localization.Translate ("interface.social_login.text_googleplus");
    }

    public static string SocialLoginSignInButtonText()
    {
      return Localization.Translate ("interface.social_login.button_signin");
    }

    /// <summary>
    /// Fills the item type, then the price, both as caller strings. '{_price_} {_item_type_}' with
    /// 'coins' and '50' gives '50 coins', because each token is placed wherever the template puts
    /// it.
    /// </summary>
    public static string MissionCompletedTakeCollectedText (string _item_type_, string _price_)
    {
      string str = Localization.Translate ("interface.mission_completed.take_collected");
      str = str.Replace("{_item_type_}", _item_type_);
      str = str.Replace("{_price_}", _price_);
      return str;
    }

    public static string QuestDialogRewardItemText()
    {
      return Localization.Translate ("interface.quest_dialog.text_reward_item");
    }

    public static string QuestDialogRewardLocationUnlockText()
    {
      return Localization.Translate ("interface.quest_dialog.text_reward_location_unlock");
    }

    public static string QuestDialogRewardUnitUnlockText()
    {
      return Localization.Translate ("interface.quest_dialog.text_reward_unit_unlock");
    }

    /// <summary>
    /// Fills {_item_}, then {_count_}. It differs from QuestDialogRewardItemText above, which reads
    /// a key with no tokens.
    /// </summary>
    public static string QuestDialogRewardItemCountText (string _item_, string _count_)
    {
      string str = Localization.Translate ("interface.quest_dialog.text_reward_item_count");
      str = str.Replace("{_item_}", _item_);
      str = str.Replace("{_count_}", _count_);
      return str;
    }

    public static string QuestDialogRewardUnitObtainText()
    {
      return Localization.Translate ("interface.quest_dialog.text_reward_unit_obtain");
    }

    /// <summary>
    /// Fills the donate type, then the count. The shop and arena variants of the team level-up
    /// description below take no arguments.
    /// </summary>
    public static string TeamLevelUpDonateDescriptionText (string _donate_type_, string _count_)
    {
      string str = Localization.Translate ("interface.team_levelup.description_donate");
      str = str.Replace("{_donate_type_}", _donate_type_);
      str = str.Replace("{_count_}", _count_);
      return str;
    }

    /// <summary>
    /// Arena fight texts, including reward lines and sign-in buttons and status lines for Facebook,
    /// Game Center and Google Plus, each a plain lookup. The status-off keys come after the total
    /// text, not next to their status-on keys.
    /// </summary>
    public static string ArenaFightTitleText()
    {
      return Localization.Translate ("interface.arena_fight.title");
    }

    public static string ArenaFightRewardWinText()
    {
      return Localization.Translate ("interface.arena_fight.text_reward_win");
    }

    public static string ArenaFightRewardFacebookText()
    {
      return Localization.Translate ("interface.arena_fight.text_reward_fb");
    }

    public static string ArenaFightFacebookSignInButtonText()
    {
      return Localization.Translate ("interface.arena_fight.button_fb_signin");
    }

    public static string ArenaFightFacebookStatusOnText()
    {
      return Localization.Translate ("interface.arena_fight.text_fb_status_on");
    }

    public static string ArenaFightRewardIosGameCenterText()
    {
      return Localization.Translate ("interface.arena_fight.text_reward_iosgc");
    }

    public static string ArenaFightIosGameCenterSignInButtonText()
    {
      return Localization.Translate ("interface.arena_fight.button_iosgc_signin");
    }

    public static string ArenaFightIosGameCenterStatusOnText()
    {
      return Localization.Translate ("interface.arena_fight.text_iosgc_status_on");
    }

    public static string ArenaFightGooglePlusSignInButtonText()
    {
      return Localization.Translate ("interface.arena_fight.button_googleplus_signin");
    }

    public static string ArenaFightGooglePlusStatusOnText()
    {
      return Localization.Translate ("interface.arena_fight.text_googleplus_status_on");
    }

    public static string ArenaFightRewardGooglePlusText()
    {
      return Localization.Translate ("interface.arena_fight.text_reward_googleplus");
    }

    public static string ArenaFightTotalText()
    {
      return Localization.Translate ("interface.arena_fight.text_total");
    }

    public static string ArenaFightFacebookStatusOffText()
    {
      return Localization.Translate ("interface.arena_fight.text_fb_status_off");
    }

    public static string ArenaFightGooglePlusStatusOffText()
    {
      return Localization.Translate ("interface.arena_fight.text_googleplus_status_off");
    }

    public static string ArenaFightIosGameCenterStatusOffText()
    {
      return Localization.Translate ("interface.arena_fight.text_iosgc_status_off");
    }

    /// <summary>
    /// Fills five values into one text, in this order: create date, write time, team level, team XP
    /// and play time. Each argument is preformatted text, so date and time formats follow whatever
    /// the caller produced. A template holding only some of the tokens still works, since the
    /// Replace for a missing token changes nothing.
    /// </summary>
    public static string LoaderCloudSavesConflictDataText (string _create_date_, string _write_time_, string _team_level_, string _team_xp_, string _play_time_)
    {
      string str = Localization.Translate ("interface.loader.text_cloud_saves_conflict_data");
      str = str.Replace("{_create_date_}", _create_date_);
      str = str.Replace("{_write_time_}", _write_time_);
      str = str.Replace("{_team_level_}", _team_level_);
      str = str.Replace("{_team_xp_}", _team_xp_);
      str = str.Replace("{_play_time_}", _play_time_);
      return str;
    }

    /// <summary>
    /// Labels for the remote and local cloud save versions. They are separate from the conflict
    /// data text above.
    /// </summary>
    public static string LoaderCloudSavesVersionRemoteText()
    {
      return Localization.Translate ("interface.loader.text_cloud_saves_version_remote");
    }

    public static string LoaderCloudSavesVersionLocalText()
    {
      return Localization.Translate ("interface.loader.text_cloud_saves_version_local");
    }

    /// <summary>
    /// Same {_inviter_} token as MultiplayerDuelInviteText, but read from the fightui popup key
    /// rather than the main-screen one.
    /// </summary>
    public static string MultiplayerPopupNewDuelInviteText(string _inviter_)
    {
      string str = Localization.Translate ("interface.multiplayer.fightui.popup_new_duel_invite");
      str = str.Replace("{_inviter_}", _inviter_);
      return str;
    }

    public static string MultiplayerMainWaitOpponentsActionOnStartText()
    {
      return Localization.Translate ("interface.multiplayer.main.wait_opponents_action_on_start");
    }

    public static string MultiplayerMainOpponentTurnText()
    {
      return Localization.Translate ("interface.multiplayer.main.opponent_turn");
    }

    /// <summary>
    /// Fills XP, then level. '{_xpToNextLevel_} XP to level {_unitlevel_}' with '250' and '4' gives
    /// '250 XP to level 4'. {_unitlevel_} is the same token that ShopPopupRequiredUnitLevelText
    /// fills.
    /// </summary>
    public static string UnitsXpToNextLevelText (string _xpToNextLevel_, string _unitlevel_)
    {
      string str = Localization.Translate ("interface.units_screen.text_xp_to_next_level");
      str = str.Replace("{_xpToNextLevel_}", _xpToNextLevel_);
      str = str.Replace("{_unitlevel_}", _unitlevel_);
      return str;
    }

    /// <summary>
    /// {_item_CaptionKey_} is filled with whatever string the caller passes. This method does not
    /// translate it, so a caller holding a caption key must translate it first if translated text
    /// is wanted.
    /// </summary>
    public static string QuestRewardItemsCountText (string _item_CaptionKey_, string _RewardItemCount_)
    {
      string str = Localization.Translate ("interface.quest_reward.text_items_count");
      str = str.Replace("{_item_CaptionKey_}", _item_CaptionKey_);
      str = str.Replace("{_RewardItemCount_}", _RewardItemCount_);
      return str;
    }

    /// <summary>
    /// Multiplayer duel messages begin here: rejection captions and reasons, invite texts and
    /// buttons, error captions and duel result texts. Only the invite and wrong-version texts take
    /// arguments.
    /// </summary>
    public static string MultiplayerDuelRejectedCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_rejected_caption");
    }

    public static string MultiplayerUnknownErrorText()
    {
      return Localization.Translate ("interface.multiplayer.main.unknown_error_text");
    }

    public static string MultiplayerDuelInviteCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_invite_caption");
    }

    public static string MultiplayerDuelInviteText(string _inviter_)
    {
      string str = Localization.Translate ("interface.multiplayer.main.duel_invite_text");
      str = str.Replace("{_inviter_}", _inviter_);
      return str;
    }

    public static string MultiplayerDuelInviteCloseButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_invite_button_close");
    }

    public static string MultiplayerDuelInviteStartButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_invite_button_start");
    }

    /// <summary>
    /// Fills your version, then the friend's, both as caller strings. With 'A' and 'B' and a
    /// template '{_YourVersion_} vs {_FriendVersion_}', the result is 'A vs B'.
    /// </summary>
    public static string MultiplayerDuelRejectedWrongVersionText (string _YourVersion_, string _FriendVersion_)
    {
      string str = Localization.Translate ("interface.multiplayer.main.duel_rejected_wrong_version_text");
      str = str.Replace("{_YourVersion_}", _YourVersion_);
      str = str.Replace("{_FriendVersion_}", _FriendVersion_);
      return str;
    }

    public static string MultiplayerDuelRejectedWrongStateText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_rejected_wrong_state_text");
    }

    public static string MultiplayerErrorCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.error_caption");
    }

    public static string MultiplayerShowInfoCloseButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.show_info_button_close");
    }

    public static string MultiplayerDuelRejectedOpponentRunAwayText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_rejected_opponent_run_away_text");
    }

    public static string MultiplayerDuelInfoCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_info_caption");
    }

    public static string MultiplayerDuelInfoCancelledText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_info_cancelled");
    }

    public static string MultiplayerDuelInfoCompletedText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_info_completed");
    }

    public static string MultiplayerDuelYouWinText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_you_win");
    }

    public static string MultiplayerDuelYouLoseText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_you_lose");
    }

    /// <summary>
    /// Fills round, mission number and mission count in that order. '{_RoundNumber_}:
    /// {_MissionNumber_}/{_MissionsCount_}' with '2', '3', '5' gives '2: 3/5'. {_MissionNumber_}
    /// and {_MissionsCount_} share the prefix {_Mission but differ before the closing brace, so the
    /// second Replace leaves the third token intact.
    /// </summary>
    public static string AutofightHintText (string _RoundNumber_, string _MissionNumber_, string _MissionsCount_)
    {
      string str = Localization.Translate ("interface.autofight.text_hint");
      str = str.Replace("{_RoundNumber_}", _RoundNumber_);
      str = str.Replace("{_MissionNumber_}", _MissionNumber_);
      str = str.Replace("{_MissionsCount_}", _MissionsCount_);
      return str;
    }

    public static string TutorialAdvancedOkButtonText()
    {
      return Localization.Translate ("interface.tutorial.advanced_button_ok");
    }

    public static string MissionCompletedReplayButtonText()
    {
      return Localization.Translate ("interface.mission_completed.button_replay");
    }

    public static string MultiplayerUnitSelectedText()
    {
      return Localization.Translate ("interface.multiplayer.units.text_unit_selected");
    }

    /// <summary>
    /// Four fixed keys, for adding one to four levels. No method takes the level count and builds
    /// the key, so a fifth level would need a new accessor.
    /// </summary>
    public static string MapAntiEnergyInfoAdd1LevelText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_info_add_1_level");
    }

    public static string MapAntiEnergyInfoAdd2LevelText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_info_add_2_level");
    }

    public static string MapAntiEnergyInfoAdd3LevelText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_info_add_3_level");
    }

    public static string MapAntiEnergyInfoAdd4LevelText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_info_add_4_level");
    }

    /// <summary>
    /// {_MaxAntiEnergy_} contains AntiEnergy_}, but preceded by Max rather than {_, so replacing
    /// {_AntiEnergy_} first leaves {_MaxAntiEnergy_} whole. '{_AntiEnergy_}/{_MaxAntiEnergy_}' with
    /// '4' and '10' gives '4/10'.
    /// </summary>
    public static string MapAntiEnergyInfoCurrentText (string _AntiEnergy_, string _MaxAntiEnergy_)
    {
      string str = Localization.Translate ("interface.map_screen.antienergy_info_current");
      str = str.Replace("{_AntiEnergy_}", _AntiEnergy_);
      str = str.Replace("{_MaxAntiEnergy_}", _MaxAntiEnergy_);
      return str;
    }

    /// <summary>
    /// This method and the next take the same seconds token but read different keys. The argument
    /// is whatever text the caller built, so it need not be a raw number of seconds.
    /// </summary>
    public static string MapAntiEnergyInfoDecreaseOneText(string _SecondsToDecreaseAntiEnergy_)
    {
      string str = Localization.Translate ("interface.map_screen.antienergy_info_decrease_1");
      str = str.Replace("{_SecondsToDecreaseAntiEnergy_}", _SecondsToDecreaseAntiEnergy_);
      return str;
    }

    public static string MapAntiEnergyInfoDecreaseToZeroText(string _SecondsToDecreaseAntiEnergy_)
    {
      string str = Localization.Translate ("interface.map_screen.antienergy_info_decrease_to_0");
      str = str.Replace("{_SecondsToDecreaseAntiEnergy_}", _SecondsToDecreaseAntiEnergy_);
      return str;
    }

    public static string InventoryUnlockCityButtonText()
    {
      return Localization.Translate ("interface.inventory.button_unlock_city");
    }

    public static string PopupMessageSkillsRestoredText()
    {
      return Localization.Translate ("interface.fightui.PopupMessageskills_restored");
    }

    public static string MultiplayerRequirementsGooglePlayText()
    {
      return Localization.Translate ("interface.multiplayer.requirements.googleplay");
    }

    public static string MultiplayerRequirementsIosGameCenterText()
    {
      return Localization.Translate ("interface.multiplayer.requirements.iosgamecenter");
    }

    /// <summary>
    /// Multiplayer show-mission errors and cancellations, each with a caption, a text and a close
    /// button key. All are plain lookups.
    /// </summary>
    public static string MultiplayerShowMissionErrorCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.errors.ShowMissionError_caption");
    }

    public static string MultiplayerShowMissionErrorUnknownText()
    {
      return Localization.Translate ("interface.multiplayer.errors.ShowMissionError_unknown_error");
    }

    public static string MultiplayerShowMissionErrorCloseButtonText()
    {
      return Localization.Translate ("interface.multiplayer.errors.ShowMissionError_button_close");
    }

    public static string MultiplayerShowMissionCancelledCloseButtonText()
    {
      return Localization.Translate ("interface.multiplayer.errors.ShowMissionCancelled_button_close");
    }

    public static string MultiplayerShowMissionCancelledText()
    {
      return Localization.Translate ("interface.multiplayer.errors.ShowMissionCancelled_text");
    }

    public static string MultiplayerShowMissionCancelledCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.errors.ShowMissionCancelled_caption");
    }

    public static string MissionUnitsChangeSquadButtonText()
    {
      return Localization.Translate ("interface.mission_units.button_change_squad");
    }

    public static string QuestDescriptionNoQuestsText()
    {
      return Localization.Translate ("interface.quest_description.text_no_quests");
    }

    public static string QuestDescriptionMapButtonText()
    {
      return Localization.Translate ("interface.quest_description.button_map");
    }

    public static string ShopPcsText()
    {
      return Localization.Translate ("interface.shop.pcs_text");
    }

    public static string ShopPurchaseCompleteCaptionText()
    {
      return Localization.Translate ("interface.shop.popup_text_purchase_complete_caption");
    }

    /// <summary>
    /// Fills {_item_name_}. The caption for the same purchase message is read by
    /// ShopPurchaseCompleteCaptionText just above.
    /// </summary>
    public static string ShopPurchaseCompleteDescriptionText(string _item_name_)
    {
      string str = Localization.Translate ("interface.shop.popup_text_purchase_complete_desc");
      str = str.Replace("{_item_name_}", _item_name_);
      return str;
    }

    /// <summary>
    /// Graphics toggles for rain and bloom under the controls_text_ segment. The quality labels sit
    /// further down under graphics_ keys.
    /// </summary>
    public static string ControlsEnableRainText()
    {
      return Localization.Translate ("interface.options.controls_text_enable_rain");
    }

    public static string ControlsEnableBloomText()
    {
      return Localization.Translate ("interface.options.controls_text_enable_bloom");
    }

    public static string MapAntiEnergyResetText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_reset_text");
    }

    public static string MapAntiEnergyResetCompleteText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_reset_complete");
    }

    public static string UnitUnlockedWeaponObsoleteText()
    {
      return Localization.Translate ("interface.unit_unlocked.text_weapon_obsolete");
    }

    public static string TeamLevelUpShopDescriptionText()
    {
      return Localization.Translate ("interface.team_levelup.description_shop");
    }

    public static string TeamLevelUpArenaDescriptionText()
    {
      return Localization.Translate ("interface.team_levelup.description_arena");
    }

    public static string MapContextGetItButtonText()
    {
      return Localization.Translate ("interface.map_screen.button_context_getit");
    }

    public static string MapRandomMapText()
    {
      return Localization.Translate ("interface.map_screen.text_random_map");
    }

    /// <summary>
    /// Fills count, then have. With count '5', have '2' and a template '{_have_}/{_count_}', the
    /// result is '2/5': each token is replaced wherever it sits, whatever the argument order.
    /// </summary>
    public static string MissionDescriptionRequiredNewText (string _count_, string _have_)
    {
      string str = Localization.Translate ("interface.mission_description.text_required_new");
      str = str.Replace("{_count_}", _count_);
      str = str.Replace("{_have_}", _have_);
      return str;
    }

    public static string ShopProgressText()
    {
      return Localization.Translate ("interface.shop.text_progress");
    }

    public static string UnitsIncreaseSkillsLevelButtonText()
    {
      return Localization.Translate ("interface.units_screen.button_increase_skills_level");
    }

    public static string MissionUnitsHireMoreButtonText()
    {
      return Localization.Translate ("interface.mission_units.button_hire_more");
    }

    public static string MissionBonusSelectNeedDonateText()
    {
      return Localization.Translate ("interface.mission_bonus_select.text_need_donate");
    }

    public static string MissionBonusSelectRandomFreeBonusText()
    {
      return Localization.Translate ("interface.mission_bonus_select.text_random_free_bonus");
    }

    public static string MissionBonusSelectFreeText()
    {
      return Localization.Translate ("interface.mission_bonus_select.text_free");
    }

    /// <summary>
    /// Credits labels, each a plain lookup. The text shown comes entirely from the table entries.
    /// </summary>
    public static string CreditsCaptionText()
    {
      return Localization.Translate ("interface.options.credits_caption");
    }

    public static string CreditsDeveloperText()
    {
      return Localization.Translate ("interface.options.credits_developer");
    }

    public static string CreditsDeveloperObmerelText()
    {
      return Localization.Translate ("interface.options.credits_developer_obmerel");
    }

    public static string CreditsOwnerText()
    {
      return Localization.Translate ("interface.options.credits_owner");
    }

    public static string CreditsOwnerBridatiaText()
    {
      return Localization.Translate ("interface.options.credits_owner_bridatia");
    }

    public static string CreditsOwnerEmailText()
    {
      return Localization.Translate ("interface.options.credits_owner_email");
    }

    public static string CreditsCommunityText()
    {
      return Localization.Translate ("interface.options.credits_community");
    }

    public static string CreditsCommunityLinkText()
    {
      return Localization.Translate ("interface.options.credits_community_link");
    }

    public static string CreditsOwnerEmailAddressText()
    {
      return Localization.Translate ("interface.options.credits_owner_email_address");
    }

    public static string CreditsVersionText()
    {
      return Localization.Translate ("interface.options.credits_version");
    }

    public static string UnitUpgradeIncreaseSkillsText()
    {
      return Localization.Translate ("interface.unit_upgrade.text_increase_skills");
    }

    public static string ShopNewWeaponObtainedEmptyPopupText()
    {
      return Localization.Translate ("interface.shop.popup_text_new_weapon_obtained_empty");
    }

    /// <summary>
    /// Three skill-level texts (plain, personal message and short) fill {_skill_level_} into
    /// different keys, so one level value can be shown in three wordings.
    /// </summary>
    public static string SkillsIncreaseSkillLevelText(string _skill_level_)
    {
      string str = Localization.Translate ("interface.skills_increase.skill_level_text");
      str = str.Replace("{_skill_level_}", _skill_level_);
      return str;
    }

    /// <summary>
    /// Start-screen exit confirmation, with its caption and yes and no buttons in the three methods
    /// that follow.
    /// </summary>
    public static string StartScreenExitConfirmText()
    {
      return Localization.Translate ("interface.startscreen.text_exit_are_you_sure");
    }

    public static string StartScreenConfirmationCaptionText()
    {
      return Localization.Translate ("interface.startscreen.text_confirmation_caption");
    }

    public static string StartScreenConfirmationYesText()
    {
      return Localization.Translate ("interface.startscreen.text_confirmation_yes");
    }

    public static string StartScreenConfirmationNoText()
    {
      return Localization.Translate ("interface.startscreen.text_confirmation_no");
    }

    public static string LoaderUnsupportedResolutionCaptionText()
    {
      return Localization.Translate ("interface.loader.unsupported_resolution_caption");
    }

    public static string LoaderUnsupportedResolutionDescriptionText()
    {
      return Localization.Translate ("interface.loader.unsupported_resolution_description");
    }

    public static string LoaderUnsupportedResolutionCloseButtonText()
    {
      return Localization.Translate ("interface.loader.unsupported_resolution_close");
    }

    /// <summary>
    /// Fills {_AntiEnergyResetDonatePrice_} with the price as caller text. Any currency symbol must
    /// come from the template or the argument.
    /// </summary>
    public static string ResetAntiEnergyPriceText(string _AntiEnergyResetDonatePrice_)
    {
      string str = Localization.Translate ("interface.reset_antienergy.price");
      str = str.Replace("{_AntiEnergyResetDonatePrice_}", _AntiEnergyResetDonatePrice_);
      return str;
    }

    /// <summary>
    /// Fills {_icon_}, then {_real_}, both as plain caller text. Any markup the icon needs must
    /// already be in the argument or the template.
    /// </summary>
    public static string SkillsIncreaseButtonText(string _icon_, string _real_)
    {
      string str = Localization.Translate ("interface.skills_increase.button_increase");
      str = str.Replace("{_icon_}", _icon_);
      str = str.Replace("{_real_}", _real_);
      return str;
    }

    public static string SkillsIncreaseFreeButtonText()
    {
      return Localization.Translate ("interface.skills_increase.button_increase_free");
    }

    public static string SkillsIncreaseSkillLevelPersonalMessageText(string _skill_level_)
    {
      string str = Localization.Translate ("interface.skills_increase.skill_level_personal_message");
      str = str.Replace("{_skill_level_}", _skill_level_);
      return str;
    }

    public static string SkillsIncreaseSkillLevelShortText(string _skill_level_)
    {
      string str = Localization.Translate ("interface.skills_increase.skill_level_short");
      str = str.Replace("{_skill_level_}", _skill_level_);
      return str;
    }

    public static string NewVersionCaptionText()
    {
      return Localization.Translate ("interface.new_version.caption");
    }

    /// <summary>
    /// Fills {_new_build_version_} with caller text. The update and later buttons are separate
    /// accessors.
    /// </summary>
    public static string NewVersionDescriptionText(string _new_build_version_)
    {
      string str = Localization.Translate ("interface.new_version.description");
      str = str.Replace("{_new_build_version_}", _new_build_version_);
      return str;
    }

    public static string NewVersionUpdateButtonText()
    {
      return Localization.Translate ("interface.new_version.button_update");
    }

    public static string ErrorDiskFullDescriptionText()
    {
      return Localization.Translate ("interface.error.disk_full_description");
    }

    public static string ErrorRetryButtonText()
    {
      return Localization.Translate ("interface.error.button_retry");
    }

    public static string ErrorExitButtonText()
    {
      return Localization.Translate ("interface.error.button_exit");
    }

    public static string ErrorSavesObsoleteCaptionText()
    {
      return Localization.Translate ("interface.error.saves_obsolete_caption");
    }

    /// <summary>
    /// Fills the new app version, then the current one. The two tokens differ straight after {_, so
    /// neither Replace can touch the other's token.
    /// </summary>
    public static string ErrorSavesObsoleteDescriptionText(string _NewAppVersion_, string _CurrentAppVersion_)
    {
      string str = Localization.Translate ("interface.error.saves_obsolete_description");
      str = str.Replace("{_NewAppVersion_}", _NewAppVersion_);
      str = str.Replace("{_CurrentAppVersion_}", _CurrentAppVersion_);
      return str;
    }

    /// <summary>
    /// Tutorial correction hints for bad shot and cover positions and a request to use overwatch,
    /// each a plain key.
    /// </summary>
    public static string TutorialBadGoodShotPositionText()
    {
      return Localization.Translate ("interface.tutorial.bad_goodshot_position");
    }

    public static string TutorialBadCoverPositionText()
    {
      return Localization.Translate ("interface.tutorial.bad_cover_position");
    }

    public static string TutorialUseOverwatchPleaseText()
    {
      return Localization.Translate ("interface.tutorial.use_overwatch_please");
    }

    /// <summary>
    /// Fills {_rewardToTake_}. The argument is shown as given, so any count formatting is up to the
    /// caller.
    /// </summary>
    public static string AchievementsRewardButtonText(string _rewardToTake_)
    {
      string str = Localization.Translate ("interface.achievements.button_reward");
      str = str.Replace("{_rewardToTake_}", _rewardToTake_);
      return str;
    }

    public static string ShopPurchaseWaitPopupText()
    {
      return Localization.Translate ("interface.shop.popup_text_purchase_wait");
    }

    public static string AchievementsShowInGooglePlayText()
    {
      return Localization.Translate ("interface.achievements.show_in_googleplay");
    }

    public static string AchievementsShowInGameCenterText()
    {
      return Localization.Translate ("interface.achievements.show_in_gamecenter");
    }

    /// <summary>
    /// Story subtitle keys under story_subtitles.first: nine background lines and five main lines,
    /// one accessor each and numbered from 1. Code that steps through them must call each method by
    /// name, since nothing here maps an index to a key.
    /// </summary>
    public static string StorySubtitlesTapToContinueText()
    {
      return Localization.Translate ("story_subtitles.tap_to_continue");
    }

    public static string StoryBackgroundSubtitle1Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_1");
    }

    public static string StoryBackgroundSubtitle2Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_2");
    }

    public static string StoryBackgroundSubtitle3Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_3");
    }

    public static string StoryBackgroundSubtitle4Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_4");
    }

    public static string StoryBackgroundSubtitle5Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_5");
    }

    public static string StoryBackgroundSubtitle6Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_6");
    }

    public static string StoryBackgroundSubtitle7Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_7");
    }

    public static string StoryBackgroundSubtitle8Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_8");
    }

    public static string StoryBackgroundSubtitle9Text()
    {
      return Localization.Translate ("story_subtitles.first.background.subtitle_9");
    }

    public static string StoryMainSubtitle1Text()
    {
      return Localization.Translate ("story_subtitles.first.main.subtitle_1");
    }

    public static string StoryMainSubtitle2Text()
    {
      return Localization.Translate ("story_subtitles.first.main.subtitle_2");
    }

    public static string StoryMainSubtitle3Text()
    {
      return Localization.Translate ("story_subtitles.first.main.subtitle_3");
    }

    public static string StoryMainSubtitle4Text()
    {
      return Localization.Translate ("story_subtitles.first.main.subtitle_4");
    }

    public static string StoryMainSubtitle5Text()
    {
      return Localization.Translate ("story_subtitles.first.main.subtitle_5");
    }

    public static string ControlsShowOverwatchedCellsText()
    {
      return Localization.Translate ("interface.options.controls_text_show_overwatched_cells");
    }

    public static string CheatsSendGameStateToDevText()
    {
      return Localization.Translate ("interface.options.cheats_send_gamestate_to_dev");
    }

    public static string CheatsSendGameStateDoneText()
    {
      return Localization.Translate ("interface.options.cheats_send_gamestate_done");
    }

    /// <summary>
    /// Language texts: the language name, the selection prompt and button, and later the restart
    /// caption, text and OK button.
    /// </summary>
    public static string LanguageNameText()
    {
      return Localization.Translate ("interface.language.name");
    }

    public static string LanguageSelectLanguageText()
    {
      return Localization.Translate ("interface.language.select_language");
    }

    public static string LanguageSelectButtonText()
    {
      return Localization.Translate ("interface.language.button_select");
    }

    public static string StorySubtitlesSkipAllText()
    {
      return Localization.Translate ("story_subtitles.skip_all");
    }

    public static string StorySubtitlesNextText()
    {
      return Localization.Translate ("story_subtitles.next");
    }

    public static string ControlsAutoTurnEndText()
    {
      return Localization.Translate ("interface.options.controls_text_autoturnend");
    }

    /// <summary>
    /// Gift texts under interface.gifts. The donate open button and the sender and timer texts fill
    /// one token each; the rest are plain lookups.
    /// </summary>
    public static string GiftsConnectGooglePlayText()
    {
      return Localization.Translate ("interface.gifts.text_connect_googleplay");
    }

    public static string GiftsOpenGiftButtonText()
    {
      return Localization.Translate ("interface.gifts.button_open_gift");
    }

    public static string RateAppGooglePlayCaptionText()
    {
      return Localization.Translate ("interface.rate_app.text_rate_google_play_caption");
    }

    public static string RateAppGooglePlayDescriptionText()
    {
      return Localization.Translate ("interface.rate_app.text_rate_google_play_description");
    }

    public static string RateAppGooglePlayButtonText()
    {
      return Localization.Translate ("interface.rate_app.button_rate_google_play");
    }

    public static string RateAppNoButtonText()
    {
      return Localization.Translate ("interface.rate_app.button_no");
    }

    public static string GiftsOneChestOpenedText()
    {
      return Localization.Translate ("interface.gifts.text_1chest_opened");
    }

    public static string GiftsChestText()
    {
      return Localization.Translate ("interface.gifts.text_chest");
    }

    /// <summary>
    /// Fills {_OpenDonatePrice_} with the caller's price string.
    /// </summary>
    public static string GiftsOpenChestDonateButtonText(string _OpenDonatePrice_)
    {
      string str = Localization.Translate ("interface.gifts.button_open_chest_donate");
      str = str.Replace("{_OpenDonatePrice_}", _OpenDonatePrice_);
      return str;
    }

    public static string GiftsSendRandomChestDescriptionText()
    {
      return Localization.Translate ("interface.gifts.text_send_random_chest_description");
    }

    public static string GiftsSendRandomChestButtonText()
    {
      return Localization.Translate ("interface.gifts.text_send_random_chest_button");
    }

    public static string GiftsTakeButtonText()
    {
      return Localization.Translate ("interface.gifts.button_take");
    }

    public static string GiftsFromFriendsText()
    {
      return Localization.Translate ("interface.gifts.text_gifts_from_friends");
    }

    public static string GiftsHeadlineMainText()
    {
      return Localization.Translate ("interface.gifts.text_headline_main");
    }

    public static string GiftsMapText()
    {
      return Localization.Translate ("interface.gifts.text_maptext");
    }

    /// <summary>
    /// Graphics quality labels. Low, average, high, custom and ultra are separate keys, and the
    /// order of the methods here implies no ranking.
    /// </summary>
    public static string GraphicsCaptionText()
    {
      return Localization.Translate ("interface.options.graphics_caption");
    }

    public static string GraphicsQualityText()
    {
      return Localization.Translate ("interface.options.graphics_quality_text");
    }

    public static string GraphicsQualityLowText()
    {
      return Localization.Translate ("interface.options.graphics_quality_low");
    }

    public static string GraphicsQualityAverageText()
    {
      return Localization.Translate ("interface.options.graphics_quality_average");
    }

    public static string GraphicsQualityHighText()
    {
      return Localization.Translate ("interface.options.graphics_quality_high");
    }

    public static string GraphicsQualityCustomText()
    {
      return Localization.Translate ("interface.options.graphics_quality_custom");
    }

    public static string GraphicsQualityUltraText()
    {
      return Localization.Translate ("interface.options.graphics_quality_ultra");
    }

    public static string GraphicsTabText()
    {
      return Localization.Translate ("interface.options.graphics_tab");
    }

    public static string GraphicsDetailsText()
    {
      return Localization.Translate ("interface.options.graphics_details_text");
    }

    public static string GiftsNoGiftsText()
    {
      return Localization.Translate ("interface.gifts.text_no_gifts");
    }

    public static string GiftsCanOpenCountLabelText()
    {
      return Localization.Translate ("interface.gifts.text_countCanOpenLabel");
    }

    public static string GiftsOpenHeadlineText()
    {
      return Localization.Translate ("interface.gifts.text_open_headline");
    }

    public static string GiftsIncomingGiftCaptionText()
    {
      return Localization.Translate ("interface.gifts.text_incomming_gift_caption");
    }

    public static string GiftsIncomingGiftDescriptionText()
    {
      return Localization.Translate ("interface.gifts.text_incomming_gift_description");
    }

    /// <summary>
    /// The token {_request_From_} mixes cases. Ordinal matching means the template must use exactly
    /// this casing.
    /// </summary>
    public static string GiftsSenderText(string _request_From_)
    {
      string str = Localization.Translate ("interface.gifts.text_sender");
      str = str.Replace("{_request_From_}", _request_From_);
      return str;
    }

    /// <summary>
    /// Fills {_timer_separated_}. This is a different token from {_timer_}, so a template using the
    /// shorter form would be left unreplaced here.
    /// </summary>
    public static string GiftsTimeToSeparatedText(string _timer_separated_)
    {
      string str = Localization.Translate ("interface.gifts.text_time_to_separated");
      str = str.Replace("{_timer_separated_}", _timer_separated_);
      return str;
    }

    public static string GiftsTimeIsOutText()
    {
      return Localization.Translate ("interface.gifts.text_time_is_out");
    }

    public static string MultiplayerDuelInviteRejectButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_invite_button_reject");
    }

    public static string MultiplayerDuelInviteWaitButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_invite_button_wait");
    }

    public static string MultiplayerDuelInviteStopCurrentAndAcceptButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.duel_invite_button_stop_current_and_accept");
    }

    /// <summary>
    /// Language change controls under interface.options: select button, description, change button
    /// and cancel button.
    /// </summary>
    public static string ControlsSelectLanguageButtonText()
    {
      return Localization.Translate ("interface.options.controls_button_select_language");
    }

    public static string ControlsSelectLanguageDescriptionText()
    {
      return Localization.Translate ("interface.options.controls_text_select_language_description");
    }

    public static string ControlsChangeLanguageButtonText()
    {
      return Localization.Translate ("interface.options.controls_button_change_language");
    }

    public static string ControlsChangeLanguageCancelButtonText()
    {
      return Localization.Translate ("interface.options.controls_button_change_language_cancel");
    }

    public static string FacebookNewsCaptionText()
    {
      return Localization.Translate ("interface.facebook.caption_news");
    }

    public static string FacebookFriendsListText()
    {
      return Localization.Translate ("interface.facebook.text_friends_list");
    }

    public static string FacebookShareTimelineButtonText()
    {
      return Localization.Translate ("interface.facebook.button_share_timeline");
    }

    public static string FacebookPostNewTeamLevelCaptionText()
    {
      return Localization.Translate ("interface.facebook.post_timeline.new_team_level_caption");
    }

    /// <summary>
    /// Facebook post texts pair a _caption key with a _text key. The text accessors fill one value
    /// ({_level_}, {_weapon_name_} or {_unit_name_}) and the captions take none.
    /// </summary>
    public static string FacebookPostNewTeamLevelText(string _level_)
    {
      string str = Localization.Translate ("interface.facebook.post_timeline.new_team_level_text");
      str = str.Replace("{_level_}", _level_);
      return str;
    }

    /// <summary>
    /// Fills {_timer_} in the rewarded ad template. The video button label is read by the next
    /// method.
    /// </summary>
    public static string AdvRewardedTimerText(string _timer_)
    {
      string str = Localization.Translate ("interface.adv.rewarded_adv_timer");
      str = str.Replace("{_timer_}", _timer_);
      return str;
    }

    public static string AdvRewardedVideoButtonText()
    {
      return Localization.Translate ("interface.adv.rewarded_adv_button_video");
    }

    public static string FacebookPostNewUnitCaptionText()
    {
      return Localization.Translate ("interface.facebook.post_timeline.new_unit_caption");
    }

    public static string FacebookPostNewWeaponCaptionText()
    {
      return Localization.Translate ("interface.facebook.post_timeline.new_weapon_caption");
    }

    public static string FacebookPostNewWeaponText(string _weapon_name_)
    {
      string str = Localization.Translate ("interface.facebook.post_timeline.new_weapon_text");
      str = str.Replace("{_weapon_name_}", _weapon_name_);
      return str;
    }

    public static string FacebookPostNewUnitText(string _unit_name_)
    {
      string str = Localization.Translate ("interface.facebook.post_timeline.new_unit_text");
      str = str.Replace("{_unit_name_}", _unit_name_);
      return str;
    }

    public static string ShopToStoreButtonText()
    {
      return Localization.Translate ("interface.shop.button_to_store");
    }

    public static string ShopToFightButtonText()
    {
      return Localization.Translate ("interface.shop.button_to_fight");
    }

    public static string ShopToQuestsButtonText()
    {
      return Localization.Translate ("interface.shop.button_to_quests");
    }

    /// <summary>
    /// Same {_price_donate_} token as ShopLocationUnlockDonateButtonText; only the key differs.
    /// </summary>
    public static string ShopUnitUnlockDonateButtonText(string _price_donate_)
    {
      string str = Localization.Translate ("interface.shop.button_unit_unlock_donate");
      str = str.Replace("{_price_donate_}", _price_donate_);
      return str;
    }

    public static string ShopLocationUnlockDonateButtonText(string _price_donate_)
    {
      string str = Localization.Translate ("interface.shop.button_location_unlock_donate");
      str = str.Replace("{_price_donate_}", _price_donate_);
      return str;
    }

    public static string ChapterRewardTitleText()
    {
      return Localization.Translate ("interface.chapter_reward.title_reward");
    }

    public static string ChapterRewardUnlockNowButtonText()
    {
      return Localization.Translate ("interface.chapter_reward.button_unlock_now");
    }

    /// <summary>
    /// Fills completed, then total quests. '{_completed_quests_}/{_total_quests_}' with '7' and
    /// '10' gives '7/10'.
    /// </summary>
    public static string ChapterRewardQuestsText (string _completed_quests_, string _total_quests_)
    {
      string str = Localization.Translate ("interface.chapter_reward.text_quests");
      str = str.Replace("{_completed_quests_}", _completed_quests_);
      str = str.Replace("{_total_quests_}", _total_quests_);
      return str;
    }

    /// <summary>
    /// The chapter reward unlock texts fill {_location_} or {_unit_}. These use trailing
    /// underscores, unlike {_location} and {_unit} elsewhere.
    /// </summary>
    public static string ChapterRewardUnlockLocationText(string _location_)
    {
      string str = Localization.Translate ("interface.chapter_reward.text_reward_unlock_location");
      str = str.Replace("{_location_}", _location_);
      return str;
    }

    public static string ChapterRewardUnlockUnitText(string _unit_)
    {
      string str = Localization.Translate ("interface.chapter_reward.text_reward_unlock_unit");
      str = str.Replace("{_unit_}", _unit_);
      return str;
    }

    public static string QuestDescriptionChaptersButtonText()
    {
      return Localization.Translate ("interface.quest_description.button_chapters");
    }

    public static string LanguageRestartCaptionText()
    {
      return Localization.Translate ("interface.language.restart_caption");
    }

    public static string LanguageRestartText()
    {
      return Localization.Translate ("interface.language.restart_text");
    }

    public static string LanguageRestartOkButtonText()
    {
      return Localization.Translate ("interface.language.restart_button_ok");
    }

    /// <summary>
    /// Fills {_count_} in the bonus buy text, separate from the bonus count template above.
    /// </summary>
    public static string MissionBonusSelectBuyText(string _count_)
    {
      string str = Localization.Translate ("interface.mission_bonus_select.text_buy");
      str = str.Replace("{_count_}", _count_);
      return str;
    }

    public static string ShopNewItemObtainedPopupCaptionText()
    {
      return Localization.Translate ("interface.shop.popup_caption_new_item_obtained");
    }

    /// <summary>
    /// The user name goes into the text as given. Characters in it that the UI treats specially are
    /// not escaped here.
    /// </summary>
    public static string FacebookHelloText(string _facebook_user_name_)
    {
      string str = Localization.Translate ("interface.facebook.text_hello");
      str = str.Replace("{_facebook_user_name_}", _facebook_user_name_);
      return str;
    }

    /// <summary>
    /// Ads-off dialog texts for the caption, description, store button and cancel button, all plain
    /// lookups.
    /// </summary>
    public static string AdsOffCaptionText()
    {
      return Localization.Translate ("interface.adv.ads_off_caption");
    }

    public static string AdsOffDescriptionText()
    {
      return Localization.Translate ("interface.adv.ads_off_description");
    }

    public static string AdsOffStoreButtonText()
    {
      return Localization.Translate ("interface.adv.ads_off_button_store");
    }

    public static string AdsOffCancelButtonText()
    {
      return Localization.Translate ("interface.adv.ads_off_button_cancel");
    }

    public static string NewVersionLaterButtonText()
    {
      return Localization.Translate ("interface.new_version.button_later");
    }

    public static string SoundVibroOnText()
    {
      return Localization.Translate ("interface.options.sound_vibro_on");
    }

    public static string ArenaFightRewardOrDividerText()
    {
      return Localization.Translate ("interface.arena_fight.text_reward_or_divider");
    }

    /// <summary>
    /// Antienergy-off dialog texts: caption, description, shop and later buttons, and a do-not-show
    /// checkbox label.
    /// </summary>
    public static string MapAntiEnergyOffCaptionText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_off_caption");
    }

    public static string MapAntiEnergyOffDescriptionText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_off_description");
    }

    public static string MapAntiEnergyOffToShopButtonText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_off_button_to_shop");
    }

    public static string MapAntiEnergyOffLaterButtonText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_off_button_later");
    }

    public static string MapAntiEnergyOffDoNotShowCheckboxText()
    {
      return Localization.Translate ("interface.map_screen.antienergy_off_cheker_donot_show");
    }

    public static string MultiplayerSelectOpponentTitleText()
    {
      return Localization.Translate ("interface.multiplayer.select_opponent.title");
    }

    /// <summary>
    /// Fills two tokens from caller strings. The autopick and play button labels below are separate
    /// accessors that this method does not call, so whatever text is passed is what appears in
    /// place of each token.
    /// </summary>
    public static string MultiplayerSelectOpponentDescriptionText (string _button_add_autopick_, string _button_play_)
    {
      string str = Localization.Translate ("interface.multiplayer.select_opponent.description");
      str = str.Replace("{_button_add_autopick_}", _button_add_autopick_);
      str = str.Replace("{_button_play_}", _button_play_);
      return str;
    }

    public static string MultiplayerSelectOpponentAddAutopickButtonText()
    {
      return Localization.Translate ("interface.multiplayer.select_opponent.button_add_autopick");
    }

    public static string MultiplayerSelectOpponentPlayButtonText()
    {
      return Localization.Translate ("interface.multiplayer.select_opponent.button_play");
    }

    public static string MultiplayerRandomDuelButtonText()
    {
      return Localization.Translate ("interface.multiplayer.main.button_random_duel");
    }

    public static string ControlsOnlyFriendsPvpText()
    {
      return Localization.Translate ("interface.options.controls_text_only_friends_pvp");
    }

    /// <summary>
    /// Random opponent not found caption and description. The random duel button label is read by
    /// MultiplayerRandomDuelButtonText above.
    /// </summary>
    public static string MultiplayerRandomOpponentNotFoundCaptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.random_opponent_not_found_caption");
    }

    public static string MultiplayerRandomOpponentNotFoundDescriptionText()
    {
      return Localization.Translate ("interface.multiplayer.main.random_opponent_not_found_description");
    }

    public static string ControlsEnableCloudSaveText()
    {
      return Localization.Translate ("interface.options.controls_text_enable_cloud_save");
    }

    /// <summary>
    /// The only key under the quests. prefix in this class.
    /// </summary>
    public static string QuestsEmptyDescriptionText()
    {
      return Localization.Translate ("quests.empty_description");
    }
  }
}
