/*
 * Maps a garment category string to a type number from 1 to 8 by exact, case-sensitive match; any
 * other string, including null, yields -1.
 */
using UnityEngine;

public class Common 
{
	public static int GetMDType(string md)
	{
		int mdType = -1;

		if(md=="shangyi")
		{
			mdType = 1;
		}
		else if(md=="kuzi")
		{
			mdType = 2;
		}
		else if(md=="qunzi")
		{
			mdType = 3;
		}
		else if(md=="xiezig")
		{
			mdType = 4;
		}
		else if(md=="xiezip")
		{
			mdType = 5;
		}
		else if(md=="lianyiqun")
		{
			mdType = 6;
		}
		else if(md=="bao")
		{
			mdType = 7;
		}
		else if(md=="--")
		{
			mdType = 8;
		}

		return mdType;
	}
}
