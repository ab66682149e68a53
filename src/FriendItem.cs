using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the received-requests list: the sender's name, the request message, the sender's
/// picture and the toggle that selects the request.
/// </summary>
public class FriendItem : MonoBehaviour {

	public Text pName;
	public Text message;
	public Image icon;
	public Toggle tog;
}
