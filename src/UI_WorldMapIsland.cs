/*
 * Shows one island on the world map. SetData stores the island, writes its translated number label
 * and places it from the island's x/z position. It then chooses the flag, speech bubble and dock
 * sprite by whether the island is cleared, and registers itself by island id in the world map
 * dictionary. At the end of the frame after enabling, the button is moved under the parent, drawn
 * last and placed above the dock. Destroying this object also destroys that detached button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UI_WorldMapIsland : MonoBehaviour
{
    [HideInInspector]
    public Island island;

    [SerializeField]
    private Button myButton;
    private RectTransform myButtonRect;
    [HideInInspector]
    public Transform targetScalePivot;

    [SerializeField]
    private Image speechImage;
    [SerializeField]
    private RawImage flagImage;
    
    [SerializeField]
    private Text islandName;
    
    [SerializeField]
    private Sprite redDockSprite;
    [SerializeField]
    private Sprite greenDockSprite;


    private void Awake()
    {
        myButtonRect = myButton.GetComponent<RectTransform>();
    }

    public Button myBtn;

    public void SetData(Island data)
    {
        island = data;
        myButton.gameObject.SetActive(true);
        if (myButtonRect == null) myButtonRect = myButton.GetComponent<RectTransform>();
        islandName.gameObject.SetActive(true);
       
        islandName.text = LanguageManager.Instance.translate("key_island") + " "+ (data.status.islandId + 1).ToString();
        // The label is first placed in the parent's space. Assigning Transform.parent afterwards
        // keeps its world position, so it stays there under this object. Example: an island at x
        // 100, z 250 gives anchored position (100, 80).
        islandName.transform.parent = transform.parent;
        islandName.transform.localRotation = Quaternion.identity;
        Vector2 plusPos = new Vector2(data.status.islandPosition.x, data.status.islandPosition.z);
        islandName.rectTransform.anchoredPosition = plusPos + new Vector2(0, -170);

        islandName.rectTransform.parent = transform;
        islandName.transform.localScale = Vector3.one;

        var imgs = this.GetComponentsInChildren<Image>();

        myBtn.enabled = true;
        if (PlayerInfo.Instance.GetIsClearIsland(island.status.islandId))
        {
            speechImage.gameObject.SetActive(true);
            flagImage.color = Color.white;
            FlagInfo info;
            if (FlagManager.Instance.GetFlagInfo((int)PlayerInfo.Instance.myData.selectedFlagId, out info))
            {
                flagImage.texture = info.flagTexture;
            }
            if(island.status.selectedDockNumber != -1)
            {
                // The last Image among the children is used as the dock icon; it turns green for a
                // cleared island and red otherwise, but only when a dock is selected (not -1).
                imgs[imgs.Length - 1].sprite = greenDockSprite;
            }
        }
        else
        {

            if (island.status.selectedDockNumber != -1)
            {
                imgs[imgs.Length - 1].sprite = redDockSprite;
            }
            speechImage.gameObject.SetActive(false);
        }

        // Existing ids are skipped, so repeated SetData calls keep the first registered entry.
        if (!UI_Manager.Instance.ui_worldMap.islandWorldmapDic.ContainsKey(island.status.islandId))
        {
            UI_Manager.Instance.ui_worldMap.islandWorldmapDic.Add(island.status.islandId, this);
        }
    }

    private void OnEnable()
    {
        if(island != null)
        {
            if(PlayerInfo.Instance.GetIsClearIsland(island.status.islandId))
            {
                speechImage.color = Color.white;
                flagImage.color = Color.white;
                FlagInfo info;
                if (FlagManager.Instance.GetFlagInfo((int)PlayerInfo.Instance.myData.selectedFlagId, out info))
                {
                    flagImage.texture = info.flagTexture;
                }
            }
            
            myBtn.enabled = true;
            islandName.gameObject.SetActive(true);
        }
        else
        {
            myBtn.enabled = false;
            islandName.gameObject.SetActive(false);
        }
        StartCoroutine(WaitEndFrame());
    }

    public void OpenPopup()
    {
        var imgs = this.GetComponentsInChildren<Image>();
        UI_Manager.Instance.ui_worldMap.IslandDataPopupOn(island.status,  imgs[imgs.Length - 1].rectTransform.anchoredPosition);
    }
    IEnumerator WaitEndFrame()
    {
        // Waiting for the end of the frame lets the button be moved under the parent and drawn
        // last. It is then placed 130 units past the dock's z position in map space.
        yield return new WaitForEndOfFrame();
        if (myButton.gameObject.activeSelf)
        {
            myButton.transform.SetParent(transform.parent);
            myButton.transform.SetAsLastSibling();
            myButton.transform.localRotation = Quaternion.identity;
            Vector3 pos = island.myDock.transform.position;
            myButtonRect.anchoredPosition = new Vector2(pos.x, pos.z + 130);
        }
    }
    void OnDestroy()
    {
        // After the move the button lives outside this hierarchy, so it has to be destroyed
        // explicitly.
        if (myButton != null)
        {
            Destroy(myButton.gameObject);
        }
    }

    float startScale;
    float prevScale;
    void Start()
    {
        if (island != null)
        {
            startScale = myButtonRect.localScale.x;
        }
    }
}
