using UnityEngine;

namespace Core
{
    /// <summary>
    /// 지우지 마세여. 시간 걸림
    /// </summary>
    
    public class RunClass : MonoBehaviour
    {

    } // END class
}
