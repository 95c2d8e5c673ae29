/*
 * Shows one timed toast message: OpenWindow fills the text and the optional icon, then registers
 * with its controller. Update closes the message once timeLife seconds have passed, and
 * DestroyMessageObj unregisters and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseMessageInfoUI : WindowPopup
{
    public float timeLife = 1.5f;

    [Space]
    public Text messageText;
    public Image iconMessage;
    
    private float timeClose;
    
    private BaseMessagingInfoController _controller;
    public void OpenWindow(string message, Sprite spriteMessage, BaseMessagingInfoController controller)
    {
        base.OpenWindow();
        messageText.text = message;
        if (spriteMessage != null)
        {
            iconMessage.gameObject.SetActive(true);
            iconMessage.sprite = spriteMessage;
        }
        else
        {
            iconMessage.gameObject.SetActive(false);
        }

        // Example: opened at Time.time 10 with timeLife 1.5, the message closes on the first frame
        // after 11.5.
        timeClose = Time.time + timeLife;
        _controller = controller;
        _controller.Register(this);
    }

    private void Update()
    {
        if(isOpen && Time.time > timeClose)
        {
            CloseWindow();
        }
    }

    public void DestroyMessageObj()
    {
        _controller.UnRegister(this);
        Destroy(this.gameObject);
    }

    public override void OnPressEscape()
    {
        
    }
}
