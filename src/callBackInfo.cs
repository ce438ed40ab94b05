/*
 * Serializable holder for a callback's type, parameter and message strings.
 */
using UnityEngine;
 
[System.Serializable]
/// <summary>
/// 类型
/// </summary>
public class callBackInfo
{
    public string type;
    public string param;
    public string msg;
}
