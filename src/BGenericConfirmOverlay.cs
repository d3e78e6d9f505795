using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A notice with a title, a body and an OK button that closes it.
/// </summary>
public class BGenericConfirmOverlay : BBaseUI
{
    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private TextMeshProUGUI body;

    [SerializeField]
    private Button okButton;

    protected override void Awake()
    {
        okButton.onClick.AddListener(close);
    }

    public static BGenericConfirmOverlay SpawnNoticeOverlay(string _title, string _body)
    {
        BGenericConfirmOverlay overlay = Instantiate((GameObject)Resources.Load("Prefabs/UI/GenericConfirmOverlay")).GetComponent<BGenericConfirmOverlay>();
        overlay.title.text = _title;
        overlay.body.text = _body;
        return overlay;
    }

    private void close()
    {
        Destroy(gameObject);
    }
}
