/*
 * Holds static analytics event descriptors, grouped in nested classes for page entry, level
 * results, skin unlocks, starting skins and button clicks, so callers pick a field instead of
 * building strings. Each nested class creates its descriptors once, when that class is first used.
 */
using UBDA;
using UnityEngine;

public static class UbdaEvents
{
    public class page
    {
        public class into
        {
            /// <summary>
            /// Arguments alternate an identifier and a Chinese label; Lv3 entries such as home take
            /// three such pairs and Lv2 entries take two.
            /// </summary>
            public static Lv3 home = new Lv3("page", "页面", "into", "进入页面", "home", "主页");
            public static Lv2 play = new Lv2("playGame", "进入游戏", "level", "关卡");
            public static Lv2 levelCompleted = new Lv2("completed", "完成", "level", "关卡");
            public static Lv2 levelFailed = new Lv2("failed", "失败", "level", "关卡");
        }
    }

    public class unlock
    {
        public static Lv2 skin = new Lv2("unlock", "解锁", "skin", "皮肤");
        /// <summary>
        /// Differs from skin only in its first pair, which keeps shop unlocks apart from other
        /// unlocks.
        /// </summary>
        public static Lv2 shopSkin = new Lv2("shopUnlock", "商城解锁", "skin", "皮肤");
    }

    public class playGame
    {
        public static Lv2 humanSkin = new Lv2("playGame", "开局状态", "humanSkin", "角色皮肤");
        public static Lv2 boatSkin = new Lv2("playGame", "开局状态", "boatSkin", "船皮肤");
    }

    public class button
    {
        /// <summary>
        /// Every button entry shares the first and last pairs and differs only in the middle pair
        /// naming the button.
        /// </summary>
        public static Lv3 startGame = new Lv3("button", "按钮", "startGame", "开始游戏", "click", "点击");
        public static Lv3 setting = new Lv3("button", "按钮", "setting", "设置", "click", "点击");
        public static Lv3 shop = new Lv3("button", "按钮", "shop", "商城", "click", "点击");
        public static Lv3 vibrate = new Lv3("button", "按钮", "vibrate", "震动", "click", "点击");
        public static Lv3 sound = new Lv3("button", "按钮", "sound", "音乐", "click", "点击");
    }
}
