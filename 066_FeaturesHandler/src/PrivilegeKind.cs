/// <summary>
/// An action of the data handler facade that needs a right (<see cref="DevicePrivileges.HasPrivilege"/>).
/// </summary>
internal enum PrivilegeKind
{
    Read,
    Write,
    Reset,
    Verify,
    Load,
    Import,
    Save
}
