/*
 * Stage button. When the stage is unlocked, a click writes the stage, the map and Story mode into
 * the shared game config. It then logs the play through AnalyticsClass and passes the enum names
 * of the stage and of WorldMap_UIMenu to NewScene.LoadMultipleScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackInfo : MonoBehaviour {

    public Stage trackInfo;

    private Button btnTrack;

    void Awake() {
        btnTrack = GetComponent<Button>();
        btnTrack.onClick.AddListener(() => Btn_Track());
    }

    public void Btn_Track() {
        if (!trackInfo.bandPadlock) {
            ApplicationController.instance.gameConfig.typeStage = trackInfo.typeStage;
            ApplicationController.instance.gameConfig.mapID = trackInfo.mapID;
            ApplicationController.instance.gameConfig.gameMode = Game_Mode.Story;
            AnalyticsClass.Event_PlayStage(ApplicationController.instance.gameConfig);
            NewScene.instance.LoadMultipleScene(trackInfo.typeStage.ToString(), Type_Stage.WorldMap_UIMenu.ToString(), Type_Audio.WorldMap_ID_1, true);
        }
    }
}
