/*
 * Shows a modal system message on its own GameObject. ShowPopup centres it, saves the UI camera's
 * event mask and limits input to the SystemPopup layer, then fills the text and the action button
 * by popup type. OnClickButton runs that type's action. Close raises the shared static close
 * event, restores the saved mask, clears Util.isShowSystemPopup and destroys the object, so
 * ShowPopup must run before Close.
 */
using UnityEngine;

public class PopupSystem : MonoBehaviour {

	public GameObject closeButton;
	public UILabel title;
	public UILabel content;
	public UILabel buttonTitle;
	
	private LayerMask prevMask;
	
	private SystemPopupType pt;
	public static event CloseEventHandler closePopupEvent;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShowPopup(SystemPopupType pt, string description = "") {
		this.pt = pt;
		
		GameObject popup = this.gameObject;
		
		popup.transform.position = Vector3.zero;
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = new Vector3(1f, 1f, 1f);
		
		UICamera myCamera = GameObject.Find("/UI Root/Camera").GetComponent<UICamera>();
		prevMask = myCamera.eventReceiverMask;
		// The mask keeps a single bit, so only objects on that layer receive clicks; if
		// SystemPopup were layer 9, the mask would be 1 << 9 = 512.
		myCamera.eventReceiverMask = 1 << (int)LayerType.SystemPopup;
		if(pt == SystemPopupType.HaveToDownload) {
			title.text = "New Version Ready";
			content.text = "새 버전을 다운로드 해야합니다.";
			buttonTitle.text = "다운로드";
			// With the close button hidden, the only exit is the main button, which opens the
			// download URL and leaves this popup up.
			closeButton.gameObject.SetActive(false);
		} else if(pt == SystemPopupType.ShallYouDownload) {
			title.text = "New Version Ready";
			content.text = "새 버전 다운로드가 가능합니다.";
			buttonTitle.text = "지금 다운로드";
		} else if(pt == SystemPopupType.ServerDown) {
			title.text = "Server Down";
			content.text = description;
			buttonTitle.text = "종료";
			closeButton.gameObject.SetActive(false);
		} else if(pt == SystemPopupType.ConnectError) {
			title.text = "Connect Error";
			content.text = "서버 접속에 에러가 발생했습니다.\r\n잠시 후 다시 접속해보세요.";
			buttonTitle.text = "접속 재시도";
		}
	}
	
	public void OnClickClose() {
		Close();
	}
			
	public void OnClickButton() {
		if(pt == SystemPopupType.HaveToDownload || pt == SystemPopupType.ShallYouDownload) {
			Application.OpenURL(Global.DOWNLOAD_URL);
		} else if(pt == SystemPopupType.ServerDown) {
			Application.Quit();
		} else if(pt == SystemPopupType.ConnectError) {
			Application.LoadLevel(0);
		} else {
			Close();
		}
	}
	
	private void Close() {
		if(closePopupEvent != null) {
			closePopupEvent();
		}
		UICamera myCamera = GameObject.Find("/UI Root/Camera").GetComponent<UICamera>();
		myCamera.eventReceiverMask = prevMask;
		Util.isShowSystemPopup = false;
		this.gameObject.SetActive(false);
		Destroy(this.gameObject);
	}
}
