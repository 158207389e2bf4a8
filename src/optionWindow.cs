/*
 * Sound options panel: each toggle flips a shared mute flag, saves it in PlayerPrefs and publishes
 * UpdateSound. The panel subscribes to that event itself, so both button sprites are redrawn from
 * the flags after any change. Two more buttons open external pages in the browser.
 */
using UnityEngine;

public class optionWindow : MonoBehaviour {
	
    public UISprite musicBtn;
    public UISprite fxBtn;
    void Awake()
    {
        EventAggregator.UpdateSound.Subscribe(UpdateTumblers);
        UpdateTumblers();
    }

    /// <summary>
    /// The int parameter only matches the event's signature and is ignored.
    /// </summary>
    public void UpdateTumblers(int o = 0)
    {
        musicBtn.spriteName = staticManager.isMusicMute ? "PaperButton_close" : "gender_bar";
        fxBtn.spriteName = staticManager.isFxMute ? "PaperButton_close" : "gender_bar";
    }

	public void OnClickMusic(){
        staticManager.isMusicMute = !staticManager.isMusicMute;
        // Saved inverted: 1 means sound on, 0 means muted.
        PlayerPrefs.SetInt("isMusic", staticManager.isMusicMute ? 0 : 1);
        EventAggregator.UpdateSound.Publish(0);
	}

	public void OnClickFx(){
        staticManager.isFxMute = !staticManager.isFxMute;
        PlayerPrefs.SetInt("isFx", staticManager.isFxMute ? 0 : 1);
        EventAggregator.UpdateSound.Publish(0);
	}
	
	public void OpenFacebook() {
		Application.OpenURL("https://www.facebook.com/ExampleGamePage");
	}

    public void OpenVk()
    {
        Application.OpenURL("http://vk.com/example_game_page");
    }

}
