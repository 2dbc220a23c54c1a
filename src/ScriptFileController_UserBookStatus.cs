/*
 * Describes a user's saved progress for each book. BookListData holds a record id, the book id,
 * and one entry per category with chapter position, completion and reset counts, plus the chosen
 * character name and look ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

[System.Serializable]
public class BookListData
{
    [SerializeField]
    public string id;
    [SerializeField]
    public int book_id;
    /// <summary>
    /// Starts as an empty list so entries can be added without a null check.
    /// </summary>
    [SerializeField]
    public List<UserBookStatusCategoryData> book_status_category_data = new List<UserBookStatusCategoryData>();
}

[System.Serializable]
public class UserBookStatusCategoryData
{
    [SerializeField]
    public int category_id;
    [SerializeField]
    public int chapter_index;
    [SerializeField]
    public int complete_count;
    [SerializeField]
    public int reset_count;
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
