/*
 * Holds the base address for goods-detail requests as a shared static string.
 */
using UnityEngine;

public class Const
{
	public static readonly string DetailByGoodIds = "http://shop.example:8271/store/ws/goods/detailsby3d/";
}
