/// <summary>
/// Legend god quenching requests (CLIENT_CUSTOMMSG_SHAPE_CHANGE), in the legend god message
/// numbering (LegendGodTool.LegendGodMsg).
/// </summary>
public enum LEGEND_GOD_ACT
{
    RAND_EXTRACT = (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING,                 //淬炼(抽取)
    RAND_FEED = (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_FEED,               //投喂
    EXTRACT_INFO = (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_LOOK,            //预览
    USER_SAVE = (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_SAVE,               //保存
    CONFIRM_CUSTOMIZED = (int)LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_CUSTOMIZE, //铸造
}
