/*
 * The token reply shape: a token and result code, both "0" until filled.
 */
using System;
using UnityEngine;

[Serializable]
public class GetTokenAPI
{
    [SerializeField]
    public string token = "0";

    [SerializeField]
    public string result_code = "0";
}
