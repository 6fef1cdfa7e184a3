/*
 * Requests the ad banner from the assigned AddMob object on Start.
 */
using UnityEngine;

public class ShowBanner : MonoBehaviour
{
    public AddMob ads;

    void Start()
    {
        ads.RequestBanner();
    }
}
