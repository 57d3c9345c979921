/// <summary>
/// Legend god quenching requests (CLIENT_CUSTOMMSG_SHAPE_CHANGE), in the legend god message
/// numbering (LegendGodTool.LegendGodMsg).
/// </summary>
public enum LEGEND_GOD_ACT
{
    RAND_EXTRACT = LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING,                 //淬炼(抽取)
    RAND_FEED = LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_FEED,               //投喂
    EXTRACT_INFO = LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_LOOK,            //预览
    USER_SAVE = LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_SAVE,               //保存
    CONFIRM_CUSTOMIZED = LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_CUSTOMIZE, //铸造
}
