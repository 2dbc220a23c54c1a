/*
 * Shapes for the account data the server returns: identity, currency and dates, plus lists of
 * claimed rewards, actions, book progress, cards and book dependencies. Several fields match what
 * API_UpdateBookStatus sends, such as chapter_index, the game_* character fields and the
 * dependency key and value pair. Counts, ids and dates are mostly strings, while the per-book
 * numbers are ints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GetAccountAPI
{
    public string id;
    public string user_id;
    public string device_id;
    public string facebook_id;
    public string twitter_id;
    public string language_code;
    /// <summary>
    /// Gem and key counts arrive as strings and need parsing before any math.
    /// </summary>
    public string gem_count;
    public string key_count;
    public string create_date;
    public string login_date;
    public string free_key_date;
    public string is_first_login;
    public int daily_reward_times;
    public string token;
    public string expire_date;


    /// <summary>
    /// Each EventData has no fields, so only the number of entries carries meaning.
    /// </summary>
    [SerializeField]
    public List<EventData> is_claimed_reward;

    [SerializeField]
    public List<UserActionData> actionData;

    [SerializeField]
    public List<BookStatusData> bookStatusData;

    [SerializeField]
    public List<CardData> cardData;

    /// <summary>
    /// It has no SerializeField, but as a public field of a serializable class it still takes part
    /// in serialization.
    /// </summary>
    public List<DependencyData> bookDependencyData;
}

[Serializable]
public class EventData
{

}

[Serializable]
public class DependencyData
{
    public string dependency_key;
    public string dependency_value;
}

[Serializable]
public class UserActionData
{
    [SerializeField]
    public string user_id;

    [SerializeField]
    public string action_type;

    [SerializeField]
    public string action_content;

    [SerializeField]
    public int book_id;

    [SerializeField]
    public int chapter_id;

    [SerializeField]
    public int price;
}

[Serializable]
public class BookStatusData
{
    [SerializeField]
    public string user_id;

    [SerializeField]
    public int book_id;

    [SerializeField]
    public int chapter_id;

    [SerializeField]
    public int chapter_index;

    [SerializeField]
    public int complete_count;

    [SerializeField]
    public int reset_count;

    /// <summary>
    /// An int, unlike the bool fields elsewhere.
    /// </summary>
    [SerializeField]
    public int is_completed_chapter;


    [SerializeField]
    public string game_name;

    [SerializeField]
    public string game_face_id;

    [SerializeField]
    public string game_hair_id;

    [SerializeField]
    public string game_outfit_id;
}

[Serializable]
public class CardData
{
    [SerializeField]
    public string user_id;

    [SerializeField]
    public string card_id;
}
