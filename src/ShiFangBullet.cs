/*
 * Two-phase projectile. In state 1 it moves at RiseSpeed toward Pos, a point 3 units along its
 * starting local -z axis. Once within 1 unit of Pos it switches to state 2 and moves forward at
 * Speed. In state 2 it re-aims each frame at a point 1 unit above mTarget. Without a target, it
 * keeps the heading set at the switch, toward a point in front of ObjectManager.mRole. When close
 * enough to the aim point, it detaches and hands its object to EffectControl.
 */
using UnityEngine;

public class ShiFangBullet : MonoBehaviour 
{
    public float Speed=30;  //速度
    public float RiseSpeed = 10; //往上升的速度
    public Vector3 Pos; //往上升后的坐标
    public CGameObject mTarget; //目标
    public int State=1; //状态1往上升，2移动至目标
    Vector3 mTarTemp;
    Transform mTrans;
    void Start()
    {
        mTrans = this.transform;
        Pos = mTrans.TransformPoint(new Vector3(0f,0f,-3f));
    }
    void Update() 
    {

        if (State == 1)
        {
            Vector3 dir = Pos - mTrans.position;
            Vector3 ForwardTemp = dir.normalized;
            mTrans.position += ForwardTemp * Time.deltaTime*RiseSpeed;
            if (MathUtils.Distance2DLessEqual(mTrans.position, Pos, 1))
            {
                if (mTarget == null && ObjectManager.mRole != null)//这种情况主要是预防没有目标时候
                { 
                     mTarTemp = ObjectManager.mRole.mVisualTrans.TransformPoint(new Vector3(0f, 1.5f, 20f));
                    // This heading is set only once. The later frames without a target just keep
                    // translating along it toward this fixed mTarTemp.
                    this.mTrans.rotation = Quaternion.LookRotation(mTarTemp- this.mTrans.position);
                }
                State = 2;
                
            }
        }
        else if (State == 2)
        {

            if (mTarget != null)
            {
                mTarTemp = new Vector3(mTarget.mDynamicUnit.position.x, mTarget.mDynamicUnit.position.y + 1f, mTarget.mDynamicUnit.position.z);
                this.mTrans.rotation = Quaternion.LookRotation(mTarTemp - this.mTrans.position);
            }
            float mfStep = Speed * Time.deltaTime;
            // Translate with the default space moves along the object's own forward, which the
            // LookRotation calls keep pointed at the aim point.
            mTrans.Translate(Vector3.forward * mfStep);

            // The tolerance of one step plus 0.5 stops a fast projectile from overshooting and
            // never finishing. With no target and no role, mTarTemp keeps its default of the zero
            // vector.
            if (MathUtils.Distance2DLessEqual(mTrans.position, mTarTemp, mfStep+0.5f))
            {
                // The object is detached and hidden before it is passed on, and this component is
                // destroyed so the movement stops.
                this.gameObject.transform.parent = null;
                this.gameObject.SetActive(false);
                Destroy(this);
                EffectControl.DestroyEffect(this.gameObject);
            }
        }
    }
}
