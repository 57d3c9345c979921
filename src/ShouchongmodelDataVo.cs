/*
 * Holds display placement per row: depth values, plus position, Y rotation and scale for a role
 * model and for a fabao model.
 */
using System;

[Serializable]
public class ShouchongmodelDataVo : IConfigCompare
{
	public int ID ;
	public  int Job;
	public int Sex;
	public  float depthZ;
	public float parentetZ;
	public  float rolePosX;
	public  float rolePosY;
	public   float rolePosZ;
	public float roleRotateY;
	public  float roleScale;
	public  float fabaoPosX;
	public  float fabaoPosY;
	public  float fabaoPosZ;
	public  float fabaoRotateY;
	public  float fabaoScale;
    public bool ConfigCompare(object obj) 
    {
        ShouchongmodelDataVo shouChongModel = obj as ShouchongmodelDataVo;
        if (shouChongModel == null)
        {
            return false;
        }

        // Only ID is compared, so Job and Sex do not tell rows apart here; each job and sex
        // combination needs its own ID.
        return this.ID.Equals(shouChongModel.ID);
    }
}
