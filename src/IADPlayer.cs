/*
 * Contract for splash, rewarded, full-screen and banner ads, with load calls kept separate from
 * show calls.
 */
using UnityEngine;

public interface IADPlayer
{
    void Init(bool showSplash);
    bool LoadRewardAD();
    void ShowRewardAD(int id);
    void CheckRewardAD();
    void LoadFullScreenAD();
    void ShowFullScreenAD();
    void ShowSplash();
    void LoadBanner();
    void ShowBanner();
    void HideBanner();
}
