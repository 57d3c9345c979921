using System;

/// <summary>
/// One property package of a magic treasure level row: the job it is for and its package id.
/// </summary>
[Serializable]
public class Package
{
	public int id;
	public int PackageID;
}
