namespace dao
{
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Bases and collections named by the two interfaces below. Nothing calls through them, so they
    // are declared without members.
    public interface _DAO
    {
    }

    public interface TableDefs
    {
    }

    public interface Workspaces
    {
    }

    [ComImport, TypeIdentifier]
    [Guid("00000071-0000-0010-8000-00AA006D2EA4"), DefaultMember("TableDefs")]
    public interface Database : _DAO
    {
        [DispId(0)]
        TableDefs TableDefs { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6003000E)]
        void Close();
    }

    [ComImport, TypeIdentifier]
    [DefaultMember("Workspaces"), Guid("00000021-0000-0010-8000-00AA006D2EA4")]
    public interface _DBEngine : _DAO
    {
        [DispId(0)]
        Workspaces Workspaces { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6003000A)]
        void CompactDatabase([In, MarshalAs(UnmanagedType.BStr)] string SrcName, [In, MarshalAs(UnmanagedType.BStr)] string DstName, [MarshalAs(UnmanagedType.Struct), In, Optional] object DstLocale, [MarshalAs(UnmanagedType.Struct), Optional, In] object Options, [MarshalAs(UnmanagedType.Struct), Optional, In] object SrcLocale);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x6003000E)][return: MarshalAs(UnmanagedType.Interface)]
        Database OpenDatabase([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct), Optional] object Options, [In, MarshalAs(UnmanagedType.Struct), Optional] object ReadOnly, [In, MarshalAs(UnmanagedType.Struct), Optional] object Connect);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60030011)]
        void BeginTrans();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60030012)]
        void CommitTrans([In] int Option = 0);
    }
}
