/*
 * Shows and edits the always-show-replays setting: Start mirrors the stored flag onto a yes/no
 * checkbox pair, and each change of the yes checkbox writes the flag and saves the settings at
 * once.
 */
using UnityEngine;

public class GameSettingsPanel : Panel
{
	[SerializeField]
	private UICheckbox m_autoReplayYesCheckbox = null;

	[SerializeField]
	private UICheckbox m_autoReplayNoCheckbox = null;

	private void Start()
	{
		m_autoReplayYesCheckbox.isChecked = PlayerGameSettingsManager.Instance.Settings.IsFlagSet(PlayerGameSettings.SettingFlags.AlwaysShowReplays);
		m_autoReplayNoCheckbox.isChecked = !m_autoReplayYesCheckbox.isChecked;

		m_autoReplayYesCheckbox.onStateChange += SetAutoreplayState;
	}

	private void SetAutoreplayState(bool state)
	{
		PlayerGameSettingsManager.Instance.Settings.SetFlag(PlayerGameSettings.SettingFlags.AlwaysShowReplays, state);
		PlayerGameSettingsManager.Instance.Save();
	}
}
