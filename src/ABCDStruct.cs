/// <summary>
/// Groups four public unsigned 32-bit fields, A through D, into one mutable value.
/// </summary>
struct ABCDStruct
{
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
