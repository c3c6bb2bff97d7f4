/*
 * Shows each tag id's icon in turn as a floating copy of this sprite object. SetData hides the
 * object, which then serves as a template, and spawns one copy every 0.35 seconds; each copy
 * repeats a fade-in, pause and fade-out while moving up 100 units, and is destroyed when that move
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Formation_HeroTag : MonoBehaviour
{
    //这个英雄获得的羁绊ids
    public List<int> m_TagIDs;

    //显示模板
    private GameObject m_TagPic;

    private void Awake()
    {
    }

    //设置羁绊列表
    public IEnumerator SetData(List<int> TagIDs)
    {
        // Must run as a coroutine; with a null list the template is only hidden.
        m_TagPic = gameObject;
        m_TagPic.gameObject.SetActive(false);
        m_TagIDs = TagIDs;
        if (TagIDs != null)
        {
            for (int i = 0; i < TagIDs.Count; i++)
            {
                Anim(TagIDs[i]);
                yield return new WaitForSeconds(0.35f);
            }
        }
        yield return null;
    }

    private void Anim(int ID)
    {
        // The copy is named after the tag id and starts at the template's position.
        GameObject go = NGuiHelper.CopyObj(m_TagPic.gameObject, ID.ToString());
        go.transform.localPosition = m_TagPic.transform.localPosition;
        go.SetActive(true);
        UISprite pic = go.GetComponent<UISprite>();
        tbl_HeroTagInfo Tag = GameData.GetHeroTagByID(ID);
        // The icon comes from the tag table's LookID for this id.
        NGuiHelper.ChangeIconByLookID(pic, Tag.LookID);
        ActionFadeInNGUI fadein = new ActionFadeInNGUI(0.2f, 1f, 0f);
        ActionInterval interval = new ActionInterval(0.4f);
        ActionFadeOutNGUI fadeout = new ActionFadeOutNGUI(0.4f, 1f);
        iAction.ClearAction(go.gameObject, false);
        iAction.AddAction(go.gameObject, new ActionForever(new ActionSequence(new ActionBase[] { fadein, interval, fadeout })));
        iAction.AddActionWithCallback(go, new ActionMoveBy(0.8f, new Vector3(0, 100)), () =>
        {
            Destroy(go);
        });
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
