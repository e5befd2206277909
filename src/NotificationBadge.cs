using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides at 0 by blanking its text and image; its own object stays active.
/// </summary>
public class NotificationBadge : MonoBehaviour
{
    public Text amountText;
    public Image badgeImage;

    public void SetBadgeAmount(int amount)
    {
        amountText.text = amount > 0 ? amount.ToString() : string.Empty;
        badgeImage.enabled = amount > 0;
    }
}
