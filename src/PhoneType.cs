/// <summary>
/// Two phone flows, Register and Forget, implicitly numbered 0 and 1.
/// </summary>
public enum PhoneType {Register,Forget}
