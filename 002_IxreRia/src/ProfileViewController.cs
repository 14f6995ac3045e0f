/*
 * Profile screen. On Start it subscribes to SocialModel's profile-image and new-level events,
 * shows the username and any already-loaded profile image, and hides the Facebook button when the
 * user is logged in or once GameModel reports a Facebook login. ClickLogin starts that login
 * through GameModel.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class ProfileViewController : GOHelper {

	public FeatureCollectionView CollectionView;
	public Image ProfileImage;
	public Text Username;
	public Button FacebookButton;


    void Start()
    {
        SocialModel.instance.ProfileImageLoadDelegate += ProfileImageChanged;
        SocialModel.instance.NewLevelsDelegate += ReloadTableView;
        showUsername();
        if (ProfileData.ProfileImage != null)
        {
            ProfileImageChanged();
        }


        if (FB.IsLoggedIn)
        {
            FacebookButton.gameObject.SetActive(false);
        }
		else{
			GameModel.instance.FacebookLoginDelegate += delegate{
				FacebookButton.gameObject.SetActive(false);
			};
		}
    }

    public void ClickLogin()
    {
        print("ClickLogin");
        GameModel.instance.LoginFacebook();    
    }

    private void ProfileImageChanged()
    {
        print("ProfileChanged");
        // Builds the sprite from the whole texture with a centred pivot, then refreshes the name,
        // which ProfileData supplies as well.
        ProfileImage.sprite = Sprite.Create(ProfileData.ProfileImage, new Rect(0, 0, ProfileData.ProfileImage.width, ProfileData.ProfileImage.height), new Vector2(.5f, .5f));
        showUsername();
    }

    private void showUsername()
    {
        // A username of "xx" is shown as empty text.
        Username.text = (ProfileData.UserName == "xx" ? string.Empty : ProfileData.UserName);
    }

    public void ReloadTableView()
    {
       CollectionView.ReloadView();
    }

    void Update(){

	}
		
}
