using UnityEngine;

/// <summary>
/// The dark backdrop behind popups. popups_active counts the popups that asked for it.
/// </summary>
public class TELROZOModalBackground : MonoBehaviour
{
	public static TELROZOModalBackground Instance;
	public static int popups_active;

	public GameObject modal;

	public static bool ModalAvailble
	{
		get { return null != Instance; }
	}

	void Awake()
	{
		Instance = this;
		popups_active = 0;
		modal.SetActive(false);
	}

	public static void EnableModal()
	{
		popups_active++;
		if (Instance)
			Instance.modal.SetActive(true);
	}

	public static void DisableModal()
	{
		if (popups_active > 0)
			popups_active--;
		if (Instance)
			Instance.modal.SetActive(popups_active > 0);
	}
}
