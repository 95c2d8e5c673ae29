/*
 * Spawns toast messages into a container and keeps a bounded list of the open ones. ShowMessage
 * instantiates a prefab and opens it, and the message registers itself here; the oldest is then
 * closed if the list exceeds capacityLog. Messages leave the list through UnRegister when
 * destroyed, and all are closed when the main menu reports that it has opened.
 */
using System.Collections.Generic;
using CyneVik.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class BaseMessagingInfoController : MonoBehaviour
{
    public int capacityLog = 2;

    public RectTransform container;
    public BaseMessageInfoUI messagePrefab;
    public BaseMessageInfoUI messagePrefab_WO_Icon;

    private List<BaseMessageInfoUI> registeredMessages = new List<BaseMessageInfoUI>();
    
    private void OnEnable()
    {
        MainMenuWindow.ChangeStateWindow += MainMenuWindowOnChangeStateWindow;
    }

    private void OnDisable()
    {
        MainMenuWindow.ChangeStateWindow -= MainMenuWindowOnChangeStateWindow;
    }

    void MainMenuWindowOnChangeStateWindow(bool isopened)
    {
        if (isopened)
        {
            ClearAllMessages();
        }
    }

    public void Register(BaseMessageInfoUI message)
    {
        registeredMessages.Add(message);
    }
    public void UnRegister(BaseMessageInfoUI message)
    {
        registeredMessages.Remove(message);
    }

    public void ShowMessage_AddItem(int idItem, int count)
    {
        string str = SimpleSingleton<ItemInfo_Manager>.Instance.GetItemNameById(idItem);
        Sprite sprite = SimpleSingleton<ItemInfo_Manager>.Instance.FindSprite_ByID(idItem);

        ShowMessage($"+{count} {str}", sprite);
    }
    
    public void ShowMessage(string message)
    {
        ShowMessage(message, null);
    }
    public void ShowMessage(string message, Sprite icon)
    {
        // A null icon picks the prefab without an icon, and SetAsFirstSibling puts the newest
        // message first in the container's child order.
        var go = Instantiate(icon == null? messagePrefab_WO_Icon : messagePrefab, container, false);
        go.transform.SetAsFirstSibling();
        go.OpenWindow(message, icon, this);
        // OpenWindow has already registered the new message, so with capacityLog 2 the third
        // message raises the count to 3 and the oldest, at index 0, is closed.
        if (registeredMessages.Count > capacityLog)
        {
            registeredMessages[0].CloseWindow();
            registeredMessages.RemoveAt(0);
        }
    }

    [Button]
    public void TestShowMessage()
    {
        ShowMessage("Hello world",
            SimpleSingleton<ItemInfo_Manager>.Instance.FindSprite_ByID(1));
    }

    public void ClearAllMessages()
    {
        // Walks backwards so that RemoveAt never shifts an entry not yet visited.
        for (int i = registeredMessages.Count - 1; i >= 0; i--)
        {
            registeredMessages[i].CloseWindow();
            registeredMessages.RemoveAt(i);
        }
    }
}
