/*
 * Fills in the end-of-game screen from Game and lets the player toggle between score and credits,
 * open the store page, return to the menu or share the score on Facebook. Sharing is a chain of
 * callbacks: it initialises the SDK if needed, logs in with publish permission if needed, creates
 * an egg object through the Graph API, then posts a catch story that references the new object's
 * id. The tryingToShareOnFacebook flag blocks a second share while a chain is running and is
 * cleared on each failure path and after the final request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook;

public class EndScreenBehaviour : ScreenBehaviour {

		public GameObject scoreLabel;
		public GameObject highscoreLabel;

		public GameObject scoreFrame;
		public GameObject creditsFrame;
		public GameObject switchLabel;

		bool tryingToShareOnFacebook;

		/// <summary>
		/// Chooses which frame is visible; the switch button's label always names the other one.
		/// </summary>
		bool displayScore = true;
		public void UpdateInfo() {
				scoreLabel.GetComponent<Text> ().text = string.Empty + Game.Score;
				highscoreLabel.GetComponent<Text> ().text = string.Empty + Game.Highscore;
				DisplayScoreOrCredits ();
		}

		private void DisplayScoreOrCredits(){
				scoreFrame.SetActive (displayScore);
				creditsFrame.SetActive (!displayScore);
				switchLabel.GetComponent<Text>().text = displayScore ? "Credits" : "Score";
		}

    void Update() {
				if (Input.GetKeyDown (KeyCode.Escape))
        {
            ReturnToMenu();
            return;
        }
    }

		public void MenuButtonPressed()
		{
				ReturnToMenu ();
		}

		public void FacebookButtonPressed()
		{
			ShareScoreOnFacebook();
		}

		public void RateButtonPressed() {
				Application.OpenURL(AppLink());
		}

		public string AppLink() {
				// Picks the store link by platform and falls back to the web page on any other
				// platform.
				if (Application.platform == RuntimePlatform.IPhonePlayer) { 
						//Apple
					return "https://itunes.apple.com/us/app/terry-egg-catcher/id966764044?ls=1&mt=8";
				}
				//Android
				if (Application.platform == RuntimePlatform.Android) {
						return "market://details?id=com.example.Egg_Catcher";
				}
		    return "http://studio.example/";
		}

		public void SwitchButtonPressed() {
				displayScore = !displayScore;
				DisplayScoreOrCredits ();
		}
    /*Facebook share*/
    
    private void ShareScoreOnFacebook()
    {
        Debug.Log("Try to share score on facebook");
        if (tryingToShareOnFacebook) { return; }
        tryingToShareOnFacebook = true;
        if (!FB.IsInitialized)
        {
            Debug.Log("Init Facebook");
            // OnInitComplete continues the chain once the SDK is ready; OnHideUnity only logs
            // visibility changes.
            FB.Init(this.OnInitComplete, this.OnHideUnity, null);
        }
        else
        {
            this.OnInitComplete();
        }
    }

    private void OnInitComplete()
    {
        Debug.Log("Init Facebook Complete");
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Login Facebook");
            FB.Login("publish_actions", this.LoginCallback);
        }else {
            OnLoginComplete();
        }
    }
    private void OnHideUnity(bool isGameShown)
    {
		Debug.Log("Is game showing? " + isGameShown);
    }

    void LoginCallback(FBResult result)
    {
        // An error and a login dialog closed without logging in both end the attempt and clear the
        // flag, so the button works again.
        if (result.Error != null)
        {
            tryingToShareOnFacebook = false;
            Debug.Log("Login Facebook Error");
        }
        else if (!FB.IsLoggedIn)
        {
            tryingToShareOnFacebook = false;
            Debug.Log("Login Facebook Cancelled");
        }
        else
        {
            OnLoginComplete();
        }
    }

    private void OnLoginComplete() {
        Debug.Log("Login Facebook Complete");
        Dictionary<string, string> eggProps = new Dictionary<string, string>();

        //It is mandatory to have required properties for an object: title, type
        eggProps["og:title"] = "I just caught " + (Game.Score/Game.EggValue).ToString() + " eggs and scored " + Game.Score.ToString() + " points in Rollin' Eggs! Can you do better?";
        eggProps["og:type"] = "rollin-eggs:egg";
        eggProps["fb:app_id"] = "YOUR_FACEBOOK_APP_ID";

        Dictionary<string, string> formData = new Dictionary<string, string>();
        // All the object's properties go in as one JSON string under the object form field.
        formData["object"] = Facebook.MiniJSON.Json.Serialize(eggProps);
        //Create the egg object
        FB.API("/me/objects/rollin-eggs:egg", HttpMethod.POST, delegate(FBResult r)
        {
            if (r.Error != null && r.Error.Length > 0)
            {
                Debug.Log("Result egg catch error: " + r.Error);
                tryingToShareOnFacebook = false;
            } else {
                Debug.Log("Result egg catch ok: " + r.Text);
                
                Dictionary<string, object> responseDict = Facebook.MiniJSON.Json.Deserialize(r.Text) as Dictionary<string, object>;

                // The id of the newly created object ties the story posted below to it.
                string responseEggId = (string) responseDict["id"];
                Debug.Log("Egg id: " + responseEggId);
                Dictionary<string,string> storyData = new Dictionary<string, string>();
                storyData["egg"] = responseEggId;
                //Create the catch story
                FB.API("/me/rollin-eggs:catch",HttpMethod.POST, delegate(FBResult result) {
		                    if (result.Error != null && result.Error.Length > 0) {
		                        Debug.Log("Result egg catch story error: " + result.Error);
		                    } else {
		                        Debug.Log("Result egg catch story ok: " + result.Text);
		                    }
		                    // The flag is cleared whatever the story result, which ends the share.
		                    tryingToShareOnFacebook = false;
		                }, storyData);
            }
        }, formData);
    }
}
