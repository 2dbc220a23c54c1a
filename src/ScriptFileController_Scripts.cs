/*
 * Declares the serializable data shapes for story scripts and catalog content. A chapter script is
 * a MasterData holding a list of ActionList steps. Each step has its own id, the id of the step to
 * follow, and an Action that bundles optional dialog, card, animation, audio, music, effect,
 * camera, scene, background and key-value parts. Dialog steps can branch through text choices,
 * image choices or dependent text, and each of these names its own next id. The other classes
 * describe book details, store categories and banners, localization pairs and notification
 * messages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

[System.Serializable]
public class AnimationActionType
{
    /// <summary>
    /// Speed and duration are whole numbers while the position is fractional; this class does not
    /// fix their units.
    /// </summary>
    [SerializeField]
    public int animation_id;
    [SerializeField]
    public int animation_speed;
    [SerializeField]
    public int animation_duration;
    [SerializeField]
    public float animation_position_x;
    [SerializeField]
    public float animation_position_y;
}
[System.Serializable]
public class AudioActionType
{
    [SerializeField]
    public string audio_name = string.Empty;
}
[System.Serializable]
public class BackgroundActionType
{
    /// <summary>
    /// New instances start with placeholder text rather than an empty string, as with effect_name,
    /// title, content and choice_content, so an empty-string check will not treat a fresh instance
    /// as blank.
    /// </summary>
    [SerializeField]
    public string bg_image = "bg_image";
    [SerializeField]
    public List<BGEffect> bgEffect;
}
[System.Serializable]
public class BGEffect
{
    [SerializeField]
    public int effect_id;
    [SerializeField]
    public string effect_name = "effect_name";
    [SerializeField]
    public float effect_position_x;
    [SerializeField]
    public float effect_position_y;
}
[System.Serializable]
public class BookMasterData
{
    [SerializeField]
    public int book_id;
    [SerializeField]
    public int total_chapter;
    /// <summary>
    /// Unity still serializes this public field of a serializable class even without the attribute.
    /// </summary>
    public string chapter_title;//UI上才會有的變數
    [SerializeField]
    public List<string> chapter_description_list;
}

[System.Serializable]
public class CameraActionType
{
    [SerializeField]
    public int camera_id;//鏡頭==>0:普通 1:震動
}
[System.Serializable]
public class CardActionType
{
    /// <summary>
    /// Starts at -1 rather than 0, so an unset card can be told apart from code 0.
    /// </summary>
    [SerializeField]
    public int card_id = -1;//角色使用代號==>0:普通
}

[System.Serializable]
public class CategoryMasterData
{
    [SerializeField]
    public List<BannerData> banner_list;
    [SerializeField]
    public List<CategoryData> category_list;
}

[System.Serializable]
public class BannerData
{
    [SerializeField]
    public int banner_id;
    [SerializeField]
    public int banner_book_id;
    [SerializeField]
    public string banner_image;
}

[System.Serializable]
public class CategoryData
{
    [SerializeField]
    public int category_id;
    [SerializeField]
    public string category_name;
    [SerializeField]
    public List<CategoryBookData> book_list;
}

[System.Serializable]
public class CategoryBookData
{
    [SerializeField]
    public int book_id;
    /// <summary>
    /// Each book repeats its category id alongside the enclosing CategoryData's category_id.
    /// </summary>
    [SerializeField]
    public int book_category_id;
    [SerializeField]
    public string book_name;
    [SerializeField]
    public string book_image;
    [SerializeField]
    public bool is_news;
    [SerializeField]
    public bool is_release;
    [SerializeField]
    public int price;
}

[System.Serializable]
public class DialogActionType
{
    [SerializeField]
    public int type_id;
    [SerializeField]
    public int char_id;
    [SerializeField]
    public bool is_my_char;
    [SerializeField]
    public int start_emotion_id;
    [SerializeField]
    public int end_emotion_id;
    [SerializeField]
    public int start_char_bg_id;
    [SerializeField]
    public int end_char_bg_id;
    [SerializeField]
    public int dialog_effect_id;
    [SerializeField]
    public int text_effect_id;
    [SerializeField]
    public int text_effect_start_index;
    [SerializeField]
    public int text_effect_end_index;
    [SerializeField]
    public string title = "name";//使用者可能會包含:角色姓名、旁白
    [SerializeField]
    public string content = "content";
    [SerializeField]
    public List<TextChoice> text_choice;
    [SerializeField]
    public List<ImageChoice> image_choice;
    [SerializeField]
    public List<DependentText> dependent_text;

    /// <summary>
    /// Starts at -1, like card_id, while the other numeric fields in this class start at 0.
    /// </summary>
    [SerializeField]
    public int choiceType = -1;
}

[System.Serializable]
public class TextChoice
{
    [SerializeField]
    public int choice_id;
    [SerializeField]
    public int gem;
    /// <summary>
    /// Defaults to 10, as do the next ids in ImageChoice and DependentText.
    /// </summary>
    [SerializeField]
    public int choice_next_desc_id = 10;//下一個劇本id，可以選擇使用
    [SerializeField]
    public string choice_dependent_key = string.Empty;//遺失選值時判斷使用的key
    [SerializeField]
    public string choice_dependent_value = string.Empty;//遺失選值時判斷使用的e
    [SerializeField]
    public string choice_content = "choice_content";
}
[System.Serializable]
public class ImageChoice
{

    [SerializeField]
    public int choice_id;
    [SerializeField]
    public int choice_obj_id;
    [SerializeField]
    public int choice_type_id;
    [SerializeField]
    public int choice_data_id;// 0:臉  1:頭髮顏色  2:頭髮 3:皮膚顏色 4:衣服顏色 5:衣服 6:配件1 7:配件2
    [SerializeField]
    public int gem;
    [SerializeField]
    public int choice_next_desc_id = 10;
    [SerializeField]
    public string choice_dependent_key = string.Empty;//遺失選值時判斷使用的key
    [SerializeField]
    public string choice_dependent_value = string.Empty;//遺失選值時判斷使用的e
    [SerializeField]
    public bool is_player = true;//是否是玩家創角
}

[System.Serializable]
public class DependentText
{
    [SerializeField]
    public int text_id;
    [SerializeField]
    public int gem;
    [SerializeField]
    public int text_next_desc_id = 10;
    [SerializeField]
    public string dependent_key = string.Empty;
    [SerializeField]
    public string dependent_value = string.Empty;
    [SerializeField]
    public string text_content = "choice_content";
}
[System.Serializable]
public class EffectActionType
{
    [SerializeField]
    public int effect_id;
    [SerializeField]
    public string effect_name = "effect_name";
    [SerializeField]
    public float effect_position_x;
    [SerializeField]
    public float effect_position_y;
}

[System.Serializable]
public class KeyDataActionType
{
    [SerializeField]
    public string data_key = string.Empty;
    [SerializeField]
    public string data_value = string.Empty;
}

[System.Serializable]
public class LocalizationData
{
    /// <summary>
    /// A plain array of items, so nothing here prevents duplicate keys.
    /// </summary>
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

[System.Serializable]
public class MasterData
{
    [SerializeField]
    public int book_id;
    [SerializeField]
    public int chapter_id;
    [SerializeField]
    public float min_duration;
    /// <summary>
    /// The link to the following step is stored in each entry as next_des_id rather than implied by
    /// list position.
    /// </summary>
    [SerializeField]
    public List<ActionList> actionList;
}

[System.Serializable]
public class ActionList
{
    [SerializeField]
    public int des_id;
    [SerializeField]
    public Action action;
    /// <summary>
    /// Defaults to 1, unlike the next ids on choices and dependent text, which default to 10.
    /// </summary>
    [SerializeField]
    public int next_des_id = 1;
}

/// <summary>
/// Because this class is declared in the global namespace, a bare non-generic Action in a file that
/// imports System resolves to this class, not to the System delegate.
/// </summary>
[System.Serializable]
public class Action
{
    /// <summary>
    /// Audio, music, camera, scene and background hold one object each, while dialog, card,
    /// animation, effect and key_data are lists, so one step can carry several of those.
    /// </summary>
    [SerializeField]
    public List<DialogActionType> dialog;
    [SerializeField]
    public List<CardActionType> card;
    [SerializeField]
    public List<AnimationActionType> animation;
    [SerializeField]
    public AudioActionType audio;
    [SerializeField]
    public MusicActionType music;
    [SerializeField]
    public List<EffectActionType> effect;
    [SerializeField]
    public CameraActionType camera;
    [SerializeField]
    public SceneActionType scene;
    [SerializeField]
    public BackgroundActionType background;
    [SerializeField]
    public List<KeyDataActionType> key_data;
}

[System.Serializable]
public class MusicActionType
{
    [SerializeField]
    public int music_id;
}

[System.Serializable]
public class NotificationData
{
    /// <summary>
    /// Book and chapter ids in the notification classes are strings, unlike the integer ids in
    /// MasterData.
    /// </summary>
    [SerializeField]
    public string language;
    [SerializeField]
    public List<BookList> book_list;
}

[System.Serializable]
public class BookList
{
    [SerializeField]
    public string book_id;
    [SerializeField]
    public List<ChapterList> chapter_list;
}

[System.Serializable]
public class ChapterList
{
    [SerializeField]
    public string chapter_id;
    [SerializeField]
    public List<NotificationMessageList> notification_message_list;
}

[System.Serializable]
public class NotificationMessageList
{
    [SerializeField]
    public string title;
    [SerializeField]
    public string content;
    [SerializeField]
    public string image_name;
}

[System.Serializable]
public class SceneActionType
{
    [SerializeField]
    public int scene_id;
    [SerializeField]
    public int scene_effect_id;
}
