/*
 * Clothing records: ClothAB is a polygon with x coordinates A and y coordinates B; ClothMeshData
 * holds a garment's level, front and back polygons and text settings parsed by ClothControl.Init.
 */
using System.Collections.Generic;	//Dictionary
using System.Security.Cryptography;

public class ClothAB
{
    public float[] A;
    public float[] B;
    public string TYPE = "1";
}
public class ClothMeshData
{
    public int Level;

    public string Name = "BASE";
    public List<ClothAB> abq = new List<ClothAB>();
    public List<ClothAB> abh = new List<ClothAB>();

    
    public string Pos = "";
    public string HPos = "";
    public string XiShu = "0.03";
    public string LingKou ="0";
}
