/*
 * Gives fixed byte sizes to opaque native types, so that pointers to them step, copy and sit on
 * the stack with the widths the module expects. ModuleTests reads several of them as pointer
 * slots: py and fj as three 8-byte pointers with the first at offset 0, and the 8-byte types as
 * one pointer each. Types declared with no Size have no fields, and C# gives each of them one
 * byte.
 */
using System.Runtime.InteropServices;

// The native types the module names. Only their sizes matter: the module reads them through raw pointers.
namespace NativeLayouts
{
    /// <summary>
    /// Each 24-byte type spans three 8-byte slots, so changing a size here shifts every pointer
    /// step over an array of that type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct fg { }
    /// <summary>
    /// ModuleTests treats this as a vector of dv points with slot 0 pointing at the first element;
    /// inserting at that pointer puts each new point in front.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct fj { }
    /// <summary>
    /// ModuleTests frees an fj's storage through a px pointer, casting between these two 24-byte
    /// types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct px { }
    /// <summary>
    /// ModuleTests treats this as a vector of doubles: slot 0 points at the first element and slot
    /// 1 just past the last, and release zeroes all three slots. After the test's nine inserts,
    /// slot 1 minus slot 0 is 9 elements.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct py { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct sj { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct sn { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct sy { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct sz { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct te { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct tf { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ti { }
    /// <summary>
    /// One 8-byte slot holding a double pointer; ModuleTests builds one as the vector's first
    /// pointer plus an index to mark an insert position.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct qz { }
    /// <summary>
    /// One 8-byte slot that ModuleTests fills with an fj's first pointer to insert at its front.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ra { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct rd { }
    /// <summary>
    /// Receives the result of an insert into py, which ModuleTests reads back as a pointer to the
    /// first inserted double, for example five elements past the start after inserting at index 5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct rv { }
    /// <summary>
    /// Receives the result of an insert into fj.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct rw { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct rx { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct so { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sp { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct st { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct su { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sv { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ts { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FixedBlock8_35 { }
    /// <summary>
    /// One node pointer for a tree walk; as ModuleTests drives AdvanceRlIterator, nodes are 40
    /// bytes with left, parent and right links at offsets 0, 8 and 16, a head marker byte at 25 and
    /// an int key at 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FixedBlock8_43 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FixedBlock8_59 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FixedBlock8_87 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct FixedBlock8_95 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_02 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_17 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_18 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_19 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_20 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_21 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_22 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_23 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_30 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_106 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FixedBlock16_114 { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct FixedBlock24_133 { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct FixedBlock32_68 { }
    [StructLayout(LayoutKind.Sequential, Size = 64)] internal struct FixedBlock64_76 { }
    /// <summary>
    /// With no Size these are one byte each, so pointer arithmetic on them steps one byte at a
    /// time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)] internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential)] internal struct _Nil { }
    [StructLayout(LayoutKind.Sequential)] internal struct cm { }
    [StructLayout(LayoutKind.Sequential)] internal struct gw { }
    [StructLayout(LayoutKind.Sequential)] internal struct tn { }
    [StructLayout(LayoutKind.Sequential)] internal struct tp { }
    [StructLayout(LayoutKind.Sequential)] internal struct tq { }
    [StructLayout(LayoutKind.Sequential)] internal struct tu { }
    [StructLayout(LayoutKind.Sequential)] internal struct tv { }
    [StructLayout(LayoutKind.Sequential)] internal struct tx { }
    [StructLayout(LayoutKind.Sequential)] internal struct ty { }
    [StructLayout(LayoutKind.Sequential)] internal struct tz { }
    [StructLayout(LayoutKind.Sequential)] internal struct ub { }
    [StructLayout(LayoutKind.Sequential)] internal struct uc { }
    [StructLayout(LayoutKind.Sequential)] internal struct ud { }
    [StructLayout(LayoutKind.Sequential)] internal struct uf { }
    [StructLayout(LayoutKind.Sequential)] internal struct uh { }
    [StructLayout(LayoutKind.Sequential)] internal struct ui { }
    [StructLayout(LayoutKind.Sequential)] internal struct uk { }
    [StructLayout(LayoutKind.Sequential)] internal struct un { }
    [StructLayout(LayoutKind.Sequential)] internal struct up { }
    [StructLayout(LayoutKind.Sequential)] internal struct ur { }
    [StructLayout(LayoutKind.Sequential)] internal struct ut { }
    [StructLayout(LayoutKind.Sequential)] internal struct uu { }
    [StructLayout(LayoutKind.Sequential)] internal struct uy { }
    [StructLayout(LayoutKind.Sequential)] internal struct va { }
    [StructLayout(LayoutKind.Sequential)] internal struct vc { }
}
