/*
 * Rewires controller navigation between a play panel's Stop and Setup buttons each time it is
 * enabled, according to the current source type. For MP3, both buttons lead to AudioTrack. For
 * either YouTube type, they lead to VideoTrack. For any other type, they lead straight to each
 * other.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioVideoTrackNav : MonoBehaviour
{
    public GameObject playPanel;

    void OnEnable()
    {
        Button PlayStopButtonCtrl = playPanel.transform.FindChild("Stop").GetComponent<Button>();
        Button PlaySetupButtonCtrl = playPanel.transform.FindChild("Setup").GetComponent<Button>();
        // The source type is read only here, so a change made while the panel stays enabled takes
        // effect on the next enable.
        if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.MP3)
        {
            // Navigation is a struct, so each change is made on a copy and assigned back; setting
            // a field through the property directly would not compile.
            Navigation nav = PlayStopButtonCtrl.navigation;
            nav.selectOnRight = playPanel.transform.FindChild("AudioTrack").GetComponent<Button>();
            PlayStopButtonCtrl.navigation = nav;
            nav = PlaySetupButtonCtrl.navigation;
            nav.selectOnLeft = playPanel.transform.FindChild("AudioTrack").GetComponent<Button>();
            PlaySetupButtonCtrl.navigation = nav;
        }
        else if(SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE ||
            SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360)
        {
            Navigation nav = PlayStopButtonCtrl.navigation;
            nav.selectOnRight = playPanel.transform.FindChild("VideoTrack").GetComponent<Button>();
            PlayStopButtonCtrl.navigation = nav;
            nav = PlaySetupButtonCtrl.navigation;
            nav.selectOnLeft = playPanel.transform.FindChild("VideoTrack").GetComponent<Button>();
            PlaySetupButtonCtrl.navigation = nav;
        }
        else
        {
            Navigation nav = PlayStopButtonCtrl.navigation;
            nav.selectOnRight = PlaySetupButtonCtrl;
            PlayStopButtonCtrl.navigation = nav;
            nav = PlaySetupButtonCtrl.navigation;
            nav.selectOnLeft = PlayStopButtonCtrl;
            PlaySetupButtonCtrl.navigation = nav;
        }

    }
 
    // Update is called once per frame
     void Update()
    {

    }

    
}
