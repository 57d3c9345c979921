using UnityEngine;

public class ModelBatch
{
}
