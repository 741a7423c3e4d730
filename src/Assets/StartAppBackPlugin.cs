using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		StartAppWrapper.loadAd();
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			// onBackPressed returns false when the plugin does not consume Escape; only then does
			// the app quit.
			if (!StartAppWrapper.onBackPressed (this.gameObject.name))
				exit ();
		}
	}

	private void exit()
	{
        Application.Quit();
	}
}
