using UnityEngine;

public class LoginUI : MonoBehaviour
{
	public void Init()
	{}
	
	public void OnClickFacebookLogin()
	{
	}
	
	public void OnClickGuestLogin()
	{
	}
}
