/*
 * Callback signature that receives a response as one string parameter named jsonString.
 */
using UnityEngine;

public delegate void ServerResponseDelegate(string jsonString);
