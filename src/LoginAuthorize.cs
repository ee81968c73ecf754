using UnityEngine;

/// <summary>
/// 第三方登录授权
/// </summary>
public class LoginAuthorize : MonoBehaviour
{
}
