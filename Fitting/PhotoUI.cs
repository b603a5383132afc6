/*
 * Only reports PHOTOUI as its type; everything else comes from BaseUI.
 */
using UnityEngine;

public class PhotoUI : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.PHOTOUI;
    }
  
}
