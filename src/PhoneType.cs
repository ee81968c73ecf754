public enum PhoneType {a,b}
