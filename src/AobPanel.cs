/*
 * Wraps a Panel together with its config options. They come from a PanelConfigOptionsContainer on
 * the panel, or are a new default PanelConfigOptions when it has none.
 */
using UnityEngine;

public class AobPanel {

    public readonly PanelConfigOptions ConfigOptions;    
    public readonly Panel ActualPanel;

    public AobPanel(Panel contents)
    {
        ActualPanel = contents;
        var configOptionsContainer = ActualPanel.GetComponent<PanelConfigOptionsContainer>();
        ConfigOptions = (configOptionsContainer != null) ? configOptionsContainer.Options : new PanelConfigOptions();
    }


    // internal methods!
    public void RunOnFlowPopped()
    {
        // DontRequireReceiver means a top panel with no OnFlowPopped handler raises no error.
        Singleton<AobPanelManager>.Instance.BroadcastTop("OnFlowPopped", null, SendMessageOptions.DontRequireReceiver);
    }
    
    public void RunOnPopFlow()
    {
    }
}
