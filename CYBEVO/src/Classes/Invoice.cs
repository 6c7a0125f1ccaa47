/*
 * Plain data model with no logic: XInvoice pairs one Invoice with record metadata, and Invoice
 * holds a tree of nested groups. Every leaf value is a string or a list of strings, so nothing
 * here parses, checks or converts numbers, dates or codes, and assigned text is kept as it is.
 * Some groups are single objects and others are lists, and the deepest path runs Invoice to BG25
 * to BG31 to BG32. No property has an initializer, so every nested object and list is null until
 * something assigns it.
 */
using System.Collections.Generic;
namespace CYBEVO.Classes
{
    /// <summary>
    /// Wrapper record. ID is the only non-string member, and the payload sits in the Invoice
    /// property.
    /// </summary>
    public class XInvoice
    {
        /// <summary>
        /// Being an int, ID reads 0 when it has never been assigned, not null.
        /// </summary>
        public int ID { get; set; }

        public string Active { get; set; }
        public string Profile { get; set; }
        public string Target { get; set; }
        public string Preview { get; set; }
        public string Source { get; set; }
        public string Format { get; set; }
        public string Trigger { get; set; }
        public string Version { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Single nested payload, null until assigned, so code that reads values through an
        /// XInvoice must check it before going further down.
        /// </summary>
        public Invoice Invoice { get; set; }

        /// <summary>
        /// The audit fields are strings, not DateTime values, so comparing or sorting the times as
        /// text only gives a time order if every writer uses the same format.
        /// </summary>
        public string LastModifiedUser { get; set; }
        public string LastModifiedTime { get; set; }
        public string CreationUser { get; set; }
        public string CreationTime { get; set; }
    }

    /// <summary>
    /// Root of the tree. BT1 through BT20 are top-level strings, and each BG property holds a
    /// group. BG1, BG3, BG20, BG21, BG23, BG24 and BG25 are lists and may repeat. BG2, BG4, BG7,
    /// BG10, BG11, BG13, BG16 and BG22 occur at most once per invoice.
    /// </summary>
    public class Invoice
    {
        public string BT1 { get; set; }
        public string BT2 { get; set; }

        public string BT3 { get; set; }
        public string BT5 { get; set; }
        public string BT6 { get; set; }

        public string BT7 { get; set; }
        public string BT8 { get; set; }
        public string BT9 { get; set; }
        public string BT10 { get; set; }

        public string BT11 { get; set; }
        public string BT12 { get; set; }
        public string BT13 { get; set; }
        public string BT14 { get; set; }
        public string BT15 { get; set; }

        public string BT16 { get; set; }
        public string BT17 { get; set; }

        public string BT18 { get; set; }
        public string BT19 { get; set; }

        public string BT20 { get; set; }
        /// <summary>
        /// List properties start as null, not empty, so a caller must create the list before adding
        /// to it and null-check it before enumerating. An empty list and a null one are separate
        /// states.
        /// </summary>
        public List<BG1> BG1 { get; set; }
        public BG2 BG2 { get; set; }
        public List<BG3> BG3 { get; set; }
        public BG4 BG4 { get; set; }
        public BG7 BG7 { get; set; }
        public BG10 BG10 { get; set; }
        public BG11 BG11 { get; set; }
        public BG13 BG13 { get; set; }
        public BG16 BG16 { get; set; }
        public List<BG20> BG20 { get; set; }
        public List<BG21> BG21 { get; set; }
        public BG22 BG22 { get; set; }
        public List<BG23> BG23 { get; set; }
        public List<BG24> BG24 { get; set; }
        public List<BG25> BG25 { get; set; }
    }

    #region BG class
    public class BG1
    {
        public string BT21 { get; set; }
        public string BT22 { get; set; }
    }
    public class BG2
    {
        public string BT23 { get; set; }
        public string BT24 { get; set; }
    }
    public class BG3
    {
        public string BT25 { get; set; }
        public string BT26 { get; set; }
    }
    /// <summary>
    /// BT29 is the only list member here, so one BG4 can carry several BT29 strings. BG5 and BG6
    /// are single nested objects, and both are null until set.
    /// </summary>
    public class BG4
    {
        public string BT27 { get; set; }
        public string BT28 { get; set; }
        public List<string> BT29 { get; set; }
        public string BT30 { get; set; }
        public string BT31 { get; set; }
        public string BT32 { get; set; }
        public string BT33 { get; set; }
        public string BT34 { get; set; }

        public BG5 BG5 { get; set; }
        public BG6 BG6 { get; set; }
    }
    /// <summary>
    /// Seven strings, but BT162 is declared between BT36 and BT37, so member order does not follow
    /// the numbers. BG8, BG12 and BG15 have the same layout, with BT163, BT164 and BT165 in the
    /// same third position.
    /// </summary>
    public class BG5
    {
        public string BT35 { get; set; }
        public string BT36 { get; set; }
        public string BT162 { get; set; }
        public string BT37 { get; set; }
        public string BT38 { get; set; }
        public string BT39 { get; set; }
        public string BT40 { get; set; }
    }
    public class BG6
    {
        public string BT41 { get; set; }
        public string BT42 { get; set; }
        public string BT43 { get; set; }
    }
    /// <summary>
    /// Same nesting pattern as BG4: scalar strings plus two single sub-groups, here BG8 and BG9.
    /// </summary>
    public class BG7
    {
        public string BT44 { get; set; }
        public string BT45 { get; set; }
        public string BT46 { get; set; }
        public string BT47 { get; set; }
        public string BT48 { get; set; }
        public string BT49 { get; set; }

        public BG8 BG8 { get; set; }
        public BG9 BG9 { get; set; }
    }
    /// <summary>
    /// Same seven-string layout as BG5, with BT163 placed after BT51.
    /// </summary>
    public class BG8
    {
        public string BT50 { get; set; }
        public string BT51 { get; set; }
        public string BT163 { get; set; }
        public string BT52 { get; set; }
        public string BT53 { get; set; }
        public string BT54 { get; set; }
        public string BT55 { get; set; }
    }
    public class BG9
    {
        public string BT56 { get; set; }
        public string BT57 { get; set; }
        public string BT58 { get; set; }
    }
    public class BG10
    {
        public string BT59 { get; set; }
        public string BT60 { get; set; }
        public string BT61 { get; set; }
    }
    /// <summary>
    /// Two strings plus one optional BG12, so reading BT64 means checking both Invoice.BG11 and
    /// BG11.BG12 for null.
    /// </summary>
    public class BG11
    {
        public string BT62 { get; set; }
        public string BT63 { get; set; }
        public BG12 BG12 { get; set; }
    }
    /// <summary>
    /// Same layout as BG5, with BT164 placed after BT65.
    /// </summary>
    public class BG12
    {
        public string BT64 { get; set; }
        public string BT65 { get; set; }
        public string BT164 { get; set; }
        public string BT66 { get; set; }
        public string BT67 { get; set; }
        public string BT68 { get; set; }
        public string BT69 { get; set; }
    }
    /// <summary>
    /// Holds two single sub-groups, BG14 and BG15, each of which may be null on its own.
    /// </summary>
    public class BG13
    {
        public string BT70 { get; set; }
        public string BT71 { get; set; }
        public string BT72 { get; set; }
        public BG14 BG14 { get; set; }
        public BG15 BG15 { get; set; }
    }
    public class BG14
    {
        public string BT73 { get; set; }
        public string BT74 { get; set; }
    }
    /// <summary>
    /// Same layout as BG5, with BT165 placed after BT76.
    /// </summary>
    public class BG15
    {
        public string BT75 { get; set; }
        public string BT76 { get; set; }
        public string BT165 { get; set; }
        public string BT77 { get; set; }
        public string BT78 { get; set; }
        public string BT79 { get; set; }
        public string BT80 { get; set; }
    }
    /// <summary>
    /// BG17 is a list while BG18 and BG19 are single, so one BG16 can hold many BG17 entries but at
    /// most one of each of the other two.
    /// </summary>
    public class BG16
    {
        public string BT81 { get; set; }
        public string BT82 { get; set; }
        public string BT83 { get; set; }
        public List<BG17> BG17 { get; set; }
        public BG18 BG18 { get; set; }
        public BG19 BG19 { get; set; }
    }
    public class BG17
    {
        public string BT84 { get; set; }
        public string BT85 { get; set; }
        public string BT86 { get; set; }
    }
    public class BG18
    {
        public string BT87 { get; set; }
        public string BT88 { get; set; }
    }
    public class BG19
    {
        public string BT89 { get; set; }
        public string BT90 { get; set; }
        public string BT91 { get; set; }
    }
    public class BG20
    {
        public string BT92 { get; set; }
        public string BT93 { get; set; }
        public string BT94 { get; set; }
        public string BT95 { get; set; }
        public string BT96 { get; set; }
        public string BT97 { get; set; }
        public string BT98 { get; set; }
    }
    public class BG21
    {
        public string BT99 { get; set; }
        public string BT100 { get; set; }
        public string BT101 { get; set; }
        public string BT102 { get; set; }
        public string BT103 { get; set; }
        public string BT104 { get; set; }
        public string BT105 { get; set; }
    }
    public class BG22
    {
        public string BT106 { get; set; }
        public string BT107 { get; set; }
        public string BT108 { get; set; }
        public string BT109 { get; set; }
        public string BT110 { get; set; }
        public string BT111 { get; set; }
        public string BT112 { get; set; }
        public string BT113 { get; set; }
        public string BT114 { get; set; }
        public string BT115 { get; set; }
    }
    public class BG23
    {
        public string BT116 { get; set; }
        public string BT117 { get; set; }
        public string BT118 { get; set; }
        public string BT119 { get; set; }
        public string BT120 { get; set; }
        public string BT121 { get; set; }
    }
    public class BG24
    {
        public string BT122 { get; set; }
        public string BT123 { get; set; }
        public string BT124 { get; set; }
        public string BT125 { get; set; }
    }
    /// <summary>
    /// Largest group: eight strings, single BG26, BG29, BG30 and BG31, and lists BG27 and BG28.
    /// Invoice.BG25 is itself a list, so each entry carries its own separate set of these
    /// sub-groups.
    /// </summary>
    public class BG25
    {
        public string BT126 { get; set; }
        public string BT127 { get; set; }
        public string BT128 { get; set; }
        public string BT129 { get; set; }
        public string BT130 { get; set; }
        public string BT131 { get; set; }
        public string BT132 { get; set; }
        public string BT133 { get; set; }
        public BG26 BG26 { get; set; }
        public List<BG27> BG27 { get; set; }
        public List<BG28> BG28 { get; set; }
        public BG29 BG29 { get; set; }
        public BG30 BG30 { get; set; }
        public BG31 BG31 { get; set; }
    }
    public class BG26
    {
        public string BT134 { get; set; }
        public string BT135 { get; set; }
    }
    public class BG27
    {
        public string BT136 { get; set; }
        public string BT137 { get; set; }
        public string BT138 { get; set; }
        public string BT139 { get; set; }
        public string BT140 { get; set; }
    }
    public class BG28
    {
        public string BT141 { get; set; }
        public string BT142 { get; set; }
        public string BT143 { get; set; }
        public string BT144 { get; set; }
        public string BT145 { get; set; }
    }
    public class BG29
    {
        public string BT146 { get; set; }
        public string BT147 { get; set; }
        public string BT148 { get; set; }
        public string BT149 { get; set; }
        public string BT150 { get; set; }
    }
    public class BG30
    {
        public string BT151 { get; set; }
        public string BT152 { get; set; }
    }
    /// <summary>
    /// The only class here with both kinds of list: BT158 holds several strings, and BG32 holds
    /// several groups.
    /// </summary>
    public class BG31
    {
        public string BT153 { get; set; }
        public string BT154 { get; set; }
        public string BT155 { get; set; }
        public string BT156 { get; set; }
        public string BT157 { get; set; }
        public List<string> BT158 { get; set; }
        public string BT159 { get; set; }
        public List<BG32> BG32 { get; set; }
    }
    /// <summary>
    /// End of the deepest path, Invoice to BG25 to BG31 to BG32. Two of its three steps are lists,
    /// so reaching one BT160 means picking an entry of BG25 and then one of BG32, with a possibly
    /// null BG31 in between.
    /// </summary>
    public class BG32
    {
        public string BT160 { get; set; }
        public string BT161 { get; set; }
    }
    #endregion
}
