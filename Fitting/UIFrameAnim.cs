/*
 * Holds a list of sprite names alongside the UISprite and UIWidget that must sit on the same
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(UIWidget))]
public class UIFrameAnim : MonoBehaviour
{
    public List<string> listIconName ;
	private UISprite sprite;
	private UIWidget widget;
   
    void Awake()
    {
        sprite = GetComponent<UISprite>();
        widget = GetComponent<UIWidget>();
        // It is called with no names, so the list starts empty until InitListIcon is called again.
        InitListIcon();
    }
    
	void Start ()
	{
        
    }
	
   public void InitListIcon(params string[] arr)
   {
       listIconName = new List<string>();
       for (int i = 0; i < arr.Length;i++ )
       {
           listIconName.Add(arr[i]);
       }
   }
}
