/*
 * Overrides only how the killer is shown at the end of the account panel: a named killer gets a
 * formatted line and the rank prompt is hidden, the "sys" killer clears the line and shows the
 * prompt, and an empty killer changes nothing.
 */
using UnityEngine;
using SysUtils;
public class NianShouOverPanel : WorldBossAccountPanel {
    public NianShouOverPanel() {
        this.m_PrefabId = "NianShouOverPanel";
        this.isBgReceiveEvent = false;
        this.isDefault = true;
    }
    protected override void SetKillerInfo(WorldBossAccountPanel.BossAccounData data) {
        if (!string.IsNullOrEmpty(data.killer)) {
            if (data.killer != "sys") {
                this.mlblKiller.text = TextManager.GetString("UI200017", data.killer);
                rankPrompt.SetActive(false);
            } else {
                this.mlblKiller.text = string.Empty;
                rankPrompt.SetActive(true);
            }
        }
    }
}
