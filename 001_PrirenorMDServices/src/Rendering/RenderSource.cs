/*
 * Builds a fixed catalog of render definitions in memory. Init calls the inherited Add 145 times,
 * once per line, and each call pairs a hard-coded Guid, a lowercase name string and a
 * MetadataRender value. The class has no fields of its own, so any storage, lookup or ordering
 * comes from InternalSourceBase<RenderDefinition>. The attribute asks for a singleton default
 * lifetime scope. By name prefix the entries fall into loose families: plain controls, then
 * "column", "search", "columnresult", "offline" and "query" variants, and finally three standalone
 * names.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Services.Persistence.Internal;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services.Rendering
{
    /// <inheritdoc />
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class RenderSource : InternalSourceBase<RenderDefinition>
    {
        /// <inheritdoc />
        public override void Init()
        {
            // Every line has the same shape: a Guid parsed from a string literal, then the name,
            // then the MetadataRender value, passed to the RenderDefinition constructor in that
            // order. new Guid(string) parses at run time each time Init runs. A malformed literal
            // throws FormatException on its own line, so Init stops there and no later line is
            // added.
            Add(new RenderDefinition(new Guid("6882a9b8-2d62-4e9c-b871-d5d374e0b28b"), "association", MetadataRender.association));
            // The name string is typed separately from the render member, so "boolean" sits beside
            // MetadataRender.Boolean with different casing. Renaming one never updates the other,
            // so edit both together when an entry changes.
            Add(new RenderDefinition(new Guid("21b09343-0812-4b77-8414-857c8e3fefda"), "boolean", MetadataRender.Boolean));
            Add(new RenderDefinition(new Guid("bed7eada-1f79-4932-9c99-fbf42f99fbb5"), "button", MetadataRender.Button));
            // Guid string parsing ignores letter case. This upper-case literal is read the same
            // way as the lower-case literals around it, the mix of cases means nothing, and either
            // form works for a new entry.
            Add(new RenderDefinition(new Guid("52540714-2032-49AA-9668-F2CB841C8246"), "contentpanel", MetadataRender.contentpanel));
            // The calls are not in alphabetical order: "cascadingcombo" comes after "contentpanel"
            // and before "combo". Code that needs a sorted view must sort for itself instead of
            // relying on the call order here.
            Add(new RenderDefinition(new Guid("9ed44a1e-fc40-40d1-bab7-cacffa54637f"), "cascadingcombo", MetadataRender.CascadingCombo));
            Add(new RenderDefinition(new Guid("b5f881b8-dd1d-4811-b5e1-939208015b55"), "combo", MetadataRender.Combo));
            Add(new RenderDefinition(new Guid("fca00d82-44a5-43c7-8a50-6d12fb3b744e"), "date", MetadataRender.Date));
            // "nestedform" is paired with the lower-case member MetadataRender.nestedform, while
            // neighbours such as Date and Group use capitalised members. The member's casing has
            // to match whatever MetadataRender declares, and that casing varies from entry to
            // entry.
            Add(new RenderDefinition(new Guid("ef5e17b8-ab1a-45c1-81f8-769e233951a1"), "nestedform", MetadataRender.nestedform));
            Add(new RenderDefinition(new Guid("33cb6910-21a4-48c5-b612-da7a9e7703a1"), "group", MetadataRender.Group));
            Add(new RenderDefinition(new Guid("1a1f859f-d78a-4009-b61a-221c88063ebe"), "hidden", MetadataRender.hidden));
            // "form", "formbutton" and "formlink" are three separate entries, each with its own
            // Guid and render value. The shared prefix is only part of the name text and links the
            // entries in no way this code expresses.
            Add(new RenderDefinition(new Guid("A4175C74-9DD1-44DB-A7A0-2CFDE476CF3C"), "form", MetadataRender.form));
            Add(new RenderDefinition(new Guid("FD836494-B5B0-4AA6-9F95-DEC032E19A6F"), "formbutton", MetadataRender.formbutton));
            Add(new RenderDefinition(new Guid("be66783a-9894-4e2e-9c0f-57e248ecf699"), "formlink", MetadataRender.formlink));
            Add(new RenderDefinition(new Guid("222A7887-45F1-411B-9D5B-61B7F104D54B"), "grid", MetadataRender.grid));
            Add(new RenderDefinition(new Guid("b0555791-0710-4b65-bdc8-f2dd0aba8ed8"), "horizontal", MetadataRender.horizontal));
            Add(new RenderDefinition(new Guid("56212133-9cfa-4ad7-9df6-16a477d20f38"), "label", MetadataRender.Label));
            Add(new RenderDefinition(new Guid("8AF9D777-4AFB-4989-8110-4CD5D26D97C0"), "letter", MetadataRender.Letter));
            Add(new RenderDefinition(new Guid("3e784688-992e-4060-b0e8-1b93c96a2000"), "link", MetadataRender.Link));
            Add(new RenderDefinition(new Guid("344101a9-ca4e-4d29-8b8c-1859626b2abe"), "list", MetadataRender.List));
            Add(new RenderDefinition(new Guid("46d3bd22-75a8-4505-81c1-3d8b6e7b23af"), "money", MetadataRender.Money));
            Add(new RenderDefinition(new Guid("5fde346a-2886-483d-a35e-22709ff0208f"), "number", MetadataRender.Number));
            Add(new RenderDefinition(new Guid("438722b1-29a7-42f3-9037-d65176e0ba0d"), "panel", MetadataRender.panel));
            Add(new RenderDefinition(new Guid("75feb052-4ad7-4f0a-8155-6346aee71167"), "radio", MetadataRender.Radio));
            Add(new RenderDefinition(new Guid("7BF9608A-EB0E-463A-89EB-F15DDD3DAFB6"), "search", MetadataRender.Search));
            Add(new RenderDefinition(new Guid("C82EF0B2-C432-4379-B0CD-88A56D6EEA7C"), "searchform", MetadataRender.searchform));
            Add(new RenderDefinition(new Guid("77adc280-e51f-46a1-8a3b-3c6fff8737fb"), "tab", MetadataRender.tab));
            Add(new RenderDefinition(new Guid("b289eccd-d3eb-4400-884f-05ab1993de68"), "tabitem", MetadataRender.tabitem));
            Add(new RenderDefinition(new Guid("e5d60587-83ec-43ac-a14b-e42fc0c1c084"), "text", MetadataRender.Text));
            Add(new RenderDefinition(new Guid("6A2E6A27-DDB7-4A7E-98DA-B1319D0A587C"), "upload", MetadataRender.Upload));
            // From "document" to "booleandisabled", the plain entries follow the earlier block in
            // no particular order. Each still pairs one name with the render member of the same
            // spelling, for example "geolocation" with MetadataRender.geolocation.
            Add(new RenderDefinition(new Guid("5018D109-C2D9-4E22-A7ED-38D1DF235344"), "document", MetadataRender.document));
            Add(new RenderDefinition(new Guid("6C54E42D-BF95-4619-ABD9-3798B2CCF72A"), "suggest", MetadataRender.suggest));
            Add(new RenderDefinition(new Guid("6ffa587d-5a39-4555-ad32-6d3a6e694176"), "image", MetadataRender.image));
            Add(new RenderDefinition(new Guid("8B30B629-BA31-4EFD-A6E4-B96B3A84173F"), "uploadecm", MetadataRender.uploadecm));
            Add(new RenderDefinition(new Guid("06B5FAF2-2333-4A37-B4D6-CB7BB4E96782"), "fileprint", MetadataRender.fileprint));
            Add(new RenderDefinition(new Guid("967CC268-C468-4B1E-872A-EBA2B003C9DB"), "geolocation", MetadataRender.geolocation));
            Add(new RenderDefinition(new Guid("18401816-4771-4BDB-AD85-DE7B9E674E8F"), "groupedgrid", MetadataRender.groupedgrid));
            Add(new RenderDefinition(new Guid("80C237D3-622D-4151-A3ED-292DE926B1B7"), "collectionnavigator", MetadataRender.collectionnavigator));
            Add(new RenderDefinition(new Guid("A6E5D018-96E1-41AC-B678-F437FAB301D1"), "booleandisabled", MetadataRender.booleandisabled));
            // The "column" family starts here. Each name is a base name with "column" in front,
            // paired with the member of the same lower-case spelling, such as "columncombo" with
            // MetadataRender.columncombo. The prefixed entry carries its own id: "columnboolean"
            // has CFB2753F-… while "boolean" has 21b09343-…, so the two cannot be matched by id.
            Add(new RenderDefinition(new Guid("CFB2753F-3A5E-4221-8789-FA9EA671F663"), "columnboolean", MetadataRender.columnboolean));
            Add(new RenderDefinition(new Guid("F85C0283-1520-4957-9EDC-8466364BA757"), "columncombo", MetadataRender.columncombo));
            Add(new RenderDefinition(new Guid("92DC4D83-B405-42F9-8BDD-14E12F3E8826"), "columndate", MetadataRender.columndate));
            Add(new RenderDefinition(new Guid("A3403BCA-E329-4928-B26F-28622C73BA54"), "columnhidden", MetadataRender.columnhidden));
            Add(new RenderDefinition(new Guid("5F5DBC3A-779D-4369-A9F4-091895878651"), "columnimage", MetadataRender.columnimage));
            Add(new RenderDefinition(new Guid("C62401B0-7B0B-40EC-B75D-A8911C62312C"), "columnlink", MetadataRender.columnlink));
            Add(new RenderDefinition(new Guid("8fb61496-1e86-414f-a2df-c2e954f66670"), "columnformlink", MetadataRender.columnformlink));
            Add(new RenderDefinition(new Guid("07E16E03-1F55-44F1-B8A3-57F18E8ACE0A"), "columnnumber", MetadataRender.columnnumber));
            Add(new RenderDefinition(new Guid("0EC4876B-C171-43CD-A2D1-7DC97EA6FFAE"), "columnradio", MetadataRender.columnradio));
            Add(new RenderDefinition(new Guid("583A8BE5-3D05-420D-B2F5-66E533C81602"), "columntext", MetadataRender.columntext));
            Add(new RenderDefinition(new Guid("0AC68E65-8DEE-4339-8EA5-E3C9DA51E93F"), "columnupload", MetadataRender.columnupload));
            // "columnlist" and "columnmoney" come after "columnupload" rather than among the other
            // column names. Their place in the call sequence is the only difference; the entries
            // have the same shape as the rest.
            Add(new RenderDefinition(new Guid("537C29EE-217F-4360-82F4-FA555546A4E8"), "columnlist", MetadataRender.columnlist));
            Add(new RenderDefinition(new Guid("BAE85BE9-A8B9-4E8B-B93B-54C1B78117DA"), "columnmoney", MetadataRender.columnmoney));
            Add(new RenderDefinition(new Guid("6008571C-957D-4FA8-9F22-337E5A2F2222"), "columnbutton", MetadataRender.columnbutton));
            Add(new RenderDefinition(new Guid("06BBEDA4-E377-4C23-9B6C-5E43334E5BA2"), "columnlabel", MetadataRender.columnlabel));
            Add(new RenderDefinition(new Guid("FF134565-9E3A-40B8-A2D3-65FDD30CFD08"), "columnsearch", MetadataRender.columnsearch));
            Add(new RenderDefinition(new Guid("35cf2ede-b3b3-4a05-84af-beafffb9b4ad"), "columnsuggest", MetadataRender.columnsuggest));
            Add(new RenderDefinition(new Guid("A776992E-C143-4E29-81F8-220EC9932194"), "columndocument", MetadataRender.columndocument));
            Add(new RenderDefinition(new Guid("FF44F668-7B8A-43F2-B43E-25EE4A4604ED"), "columnuploadecm", MetadataRender.columnuploadecm));
            Add(new RenderDefinition(new Guid("F0E9C4E0-7269-4F40-A5D8-5FD5C66A739F"), "columnletter", MetadataRender.columnletter));
            // Unlike most column entries, "columnreadonlyvalue" has no plain "readonlyvalue"
            // counterpart in this list, so it cannot be derived from a base entry by adding the
            // prefix.
            Add(new RenderDefinition(new Guid("5DAED903-E515-4F81-84AA-8154D46D6414"), "columnreadonlyvalue", MetadataRender.columnreadonlyvalue));
            // The "search" family follows, prefixing boolean, combo, date, label, list, money,
            // number, text and suggest. The plain "search" and "searchform" entries near the top
            // are separate names with their own ids and are not part of this run.
            Add(new RenderDefinition(new Guid("5a1fc389-2dd8-45be-9512-b06f00317d0c"), "searchboolean", MetadataRender.searchboolean));
            Add(new RenderDefinition(new Guid("b3d0098f-64e0-4015-9161-c1aba9c90ac5"), "searchcombo", MetadataRender.searchcombo));
            Add(new RenderDefinition(new Guid("b8206d3f-58c7-4437-b514-8cc02c9f74b4"), "searchdate", MetadataRender.searchdate));
            Add(new RenderDefinition(new Guid("70a6fbb6-3f98-4861-abb8-86d5c65a30e5"), "searchlabel", MetadataRender.searchlabel));
            Add(new RenderDefinition(new Guid("6c0abe02-e372-48a1-b42a-559c62403348"), "searchlist", MetadataRender.searchlist));
            Add(new RenderDefinition(new Guid("50ca308f-0b76-4768-9916-c4d080ba5bc6"), "searchmoney", MetadataRender.searchmoney));
            Add(new RenderDefinition(new Guid("60ff6bfd-82f2-482c-ae4a-059fc2b52525"), "searchnumber", MetadataRender.searchnumber));
            Add(new RenderDefinition(new Guid("9ae2c433-7b53-4508-ba10-ac9c67224065"), "searchtext", MetadataRender.searchtext));
            Add(new RenderDefinition(new Guid("A3939831-56EB-4242-8D69-4E4CD58AD7CC"), "searchsuggest", MetadataRender.searchsuggest));
            // "columnsearchlist" carries both prefixes. The code does not compose it from
            // "columnlist" and "searchlist"; it is its own Add call with its own Guid and render
            // member, and changing either of those entries leaves it untouched.
            Add(new RenderDefinition(new Guid("c05f22e7-a689-4642-9420-3731cf0c08d1"), "columnsearchlist", MetadataRender.columnsearchlist));
            // The "columnresult" run covers only boolean, date, money, number and text. A new
            // columnresult variant needs its own line with a fresh Guid and a matching
            // MetadataRender member.
            Add(new RenderDefinition(new Guid("e146f3df-5361-48de-8c76-eaab57e4a4b9"), "columnresultboolean", MetadataRender.columnresultboolean));
            Add(new RenderDefinition(new Guid("166abd19-b21c-4d29-9e2e-0355ad3bc700"), "columnresultdate", MetadataRender.columnresultdate));
            Add(new RenderDefinition(new Guid("85a296af-c102-4859-a630-d2a7a499da0a"), "columnresultmoney", MetadataRender.columnresultmoney));
            Add(new RenderDefinition(new Guid("80e7626f-1cb3-4479-830e-d55eb6c0f2ce"), "columnresultnumber", MetadataRender.columnresultnumber));
            Add(new RenderDefinition(new Guid("8f9b1a45-ad1e-4b0a-be6a-2b90f7b71ff2"), "columnresulttext", MetadataRender.columnresulttext));
            // The "offline" family spans thirty consecutive calls, up to "offlinecolumnlist". It
            // mixes single fields, containers such as form, group, tab and tabitem, and an
            // "offlinecolumn" subset.
            Add(new RenderDefinition(new Guid("95E80A69-8324-4037-B28A-FCCA008246CF"), "offlineboolean", MetadataRender.offlineboolean));
            Add(new RenderDefinition(new Guid("3091B324-C8A8-4C49-8512-7677F53E9EB6"), "offlinecombo", MetadataRender.offlinecombo));
            Add(new RenderDefinition(new Guid("00C263D5-9D8D-4DD5-B15A-A260B7399D20"), "offlinedate", MetadataRender.offlinedate));
            Add(new RenderDefinition(new Guid("A16692FA-C11F-4D2F-AD8B-53C03FC1569B"), "offlineform", MetadataRender.offlineform));
            Add(new RenderDefinition(new Guid("99F5F398-0072-4242-9805-5ECCEBF26049"), "offlinegeolocation", MetadataRender.offlinegeolocation));
            Add(new RenderDefinition(new Guid("8E4DCF8E-E667-4CEB-BAED-E726C9487C13"), "offlineimage", MetadataRender.offlineimage));
            Add(new RenderDefinition(new Guid("DF1AE099-4FC0-4534-88ED-15641E9A2B1F"), "offlinemoney", MetadataRender.offlinemoney));
            Add(new RenderDefinition(new Guid("B8892AE7-5268-46AC-BF35-1D1B0C3D8DD8"), "offlinenumber", MetadataRender.offlinenumber));
            Add(new RenderDefinition(new Guid("532BCADD-34D6-481C-A60E-FB9198CD3B45"), "offlineradio", MetadataRender.offlineradio));
            Add(new RenderDefinition(new Guid("A927B2E4-393A-4015-95E6-85FF0E3CB0EE"), "offlinetext", MetadataRender.offlinetext));
            Add(new RenderDefinition(new Guid("072B7D12-0EA3-4993-92BE-2D1AB8F6A071"), "offlinelabel", MetadataRender.offlinelabel));
            Add(new RenderDefinition(new Guid("5E28804A-CD5F-4BA9-9C74-52F499ACDF4D"), "offlinegroup", MetadataRender.offlinegroup));
            Add(new RenderDefinition(new Guid("66508CC4-159A-474F-8409-03331A540619"), "offlinesuggest", MetadataRender.offlinesuggest));
            Add(new RenderDefinition(new Guid("53C0D01D-9173-4CBE-8B12-94D0110932AF"), "offlinegrid", MetadataRender.offlinegrid));
            Add(new RenderDefinition(new Guid("298687A0-1A87-4FF2-96F4-30DA4507A420"), "offlinetab", MetadataRender.offlinetab));
            Add(new RenderDefinition(new Guid("C3A4CE46-036B-450F-8B2F-4F52173F8B3A"), "offlinetabitem", MetadataRender.offlinetabitem));
            // "offlinecolumnboolean" sits between "offlinetabitem" and "offlinehidden", apart from
            // the other offlinecolumn names, which start further down at "offlinecolumncombo".
            // Only its position in the call sequence differs.
            Add(new RenderDefinition(new Guid("08A05E71-822A-42E2-8B6C-8E469734E095"), "offlinecolumnboolean", MetadataRender.offlinecolumnboolean));
            Add(new RenderDefinition(new Guid("ADC1E02B-D667-40F5-9587-7AE053BE7975"), "offlinehidden", MetadataRender.offlinehidden));
            Add(new RenderDefinition(new Guid("533190D8-4840-4164-BC56-C1FFD73874EA"), "offlinelist", MetadataRender.offlinelist));
            // "offlinecontentpanel" mirrors the plain "contentpanel" entry. The two have separate
            // Guids and separate render members, so editing one never affects the other.
            Add(new RenderDefinition(new Guid("FB2FFC24-781C-4072-9E93-522C1FF4E525"), "offlinecontentpanel", MetadataRender.offlinecontentpanel));
            Add(new RenderDefinition(new Guid("4579D1A3-FC85-498A-8F29-FF3DC8E01729"), "offlineupload", MetadataRender.offlineupload));
            Add(new RenderDefinition(new Guid("E9DEF841-7626-40DA-BFE5-502EDB14BDE1"), "offlinecolumncombo", MetadataRender.offlinecolumncombo));
            Add(new RenderDefinition(new Guid("6A27EF63-D4A6-41FF-8A98-DD3EC4625E7A"), "offlinecolumndate", MetadataRender.offlinecolumndate));
            Add(new RenderDefinition(new Guid("87A17C24-C694-4B86-9509-AF513EC9B4C7"), "offlinecolumnmoney", MetadataRender.offlinecolumnmoney));
            Add(new RenderDefinition(new Guid("DF62C498-2AB2-4510-87F5-8F97E1FF6771"), "offlinecolumnnumber", MetadataRender.offlinecolumnnumber));
            Add(new RenderDefinition(new Guid("DE22A13B-5231-4E2B-96C5-3650F35A6F62"), "offlinecolumnradio", MetadataRender.offlinecolumnradio));
            Add(new RenderDefinition(new Guid("16096A5B-32B0-4A01-B70C-B3E82E722BF2"), "offlinecolumnsuggest", MetadataRender.offlinecolumnsuggest));
            Add(new RenderDefinition(new Guid("DE83BD9D-568C-440B-8B22-01E2BFF9C396"), "offlinecolumntext", MetadataRender.offlinecolumntext));
            Add(new RenderDefinition(new Guid("B5FE12A5-CF20-4713-8DCE-B09FFC7CCC8C"), "offlinecolumnhidden", MetadataRender.offlinecolumnhidden));
            Add(new RenderDefinition(new Guid("77C62AB6-8A66-461F-B710-9C23D8BD6532"), "offlinecolumnlist", MetadataRender.offlinecolumnlist));
            // The "query" family runs to "querycascadingcombo". It starts with prefixed field
            // renders such as combo, date and text, then continues with names tied to
            // applications, processes, cases, tasks, users and creators.
            Add(new RenderDefinition(new Guid("47C6DD86-8B0B-4FF4-94D6-612D1EC57A5A"), "querycombo", MetadataRender.querycombo));
            Add(new RenderDefinition(new Guid("A2CA990D-EB06-4BA8-B910-27F3956DF642"), "querydate", MetadataRender.querydate));
            Add(new RenderDefinition(new Guid("4506B1E1-667A-4D86-9A38-2807A4F3608D"), "querylabel", MetadataRender.querylabel));
            Add(new RenderDefinition(new Guid("0AF5206F-CD91-4290-B17E-CFB0F07C9910"), "querymoney", MetadataRender.querymoney));
            Add(new RenderDefinition(new Guid("25688086-97D5-4DCF-B0A6-F864E73D1E3E"), "querynumber", MetadataRender.querynumber));
            Add(new RenderDefinition(new Guid("57116F9A-30AF-4CBD-9126-E46638E21AA5"), "querytext", MetadataRender.querytext));
            Add(new RenderDefinition(new Guid("E8F44722-125A-481A-B9DA-7C1B77EBC12E"), "querysuggest", MetadataRender.querysuggest));
            Add(new RenderDefinition(new Guid("3E751809-EBD4-401B-8BC2-E139F8BCA1BA"), "queryform", MetadataRender.queryform));
            Add(new RenderDefinition(new Guid("78095AFE-05E7-4933-8C14-547A7C725CCB"), "queryboolean", MetadataRender.queryboolean));
            Add(new RenderDefinition(new Guid("91C90F8D-CBE6-43AC-A11A-C1ED804A8F6D"), "querylist", MetadataRender.querylist));
            Add(new RenderDefinition(new Guid("A7EE9166-C3E8-4E8E-B2A0-0437F749E19D"), "queryradio", MetadataRender.queryradio));
            Add(new RenderDefinition(new Guid("339B196C-0C0F-46EF-A243-14A34B8D4BB9"), "querynestedform", MetadataRender.querynestedform));
            Add(new RenderDefinition(new Guid("615ACFC8-67DD-4BEA-9926-0AD1DFDEF88D"), "queryhidden", MetadataRender.queryhidden));
            // "queryapplication" and "queryprocess" have no plain counterpart in this list. They
            // exist only as query entries.
            Add(new RenderDefinition(new Guid("35B8C446-2FB2-4C8E-9F2C-2AFB3B832125"), "queryapplication", MetadataRender.queryapplication));
            Add(new RenderDefinition(new Guid("4DA366CA-4933-4B28-8935-0A87F152CD97"), "queryprocess", MetadataRender.queryprocess));
            // Six "querycase" names follow: creationdate, number, creator, id, solutiondate and
            // state. Each is a separate entry with its own Guid.
            Add(new RenderDefinition(new Guid("7CDD8F71-A2A6-4B27-A979-D4A825ED83C0"), "querycasecreationdate", MetadataRender.querycasecreationdate));
            Add(new RenderDefinition(new Guid("C86837F9-065A-42AC-A787-F9AE2F71C174"), "querycasenumber", MetadataRender.querycasenumber));
            Add(new RenderDefinition(new Guid("5002E7E9-F15D-4636-A04C-CFDC17F2DC56"), "querycasecreator", MetadataRender.querycasecreator));
            Add(new RenderDefinition(new Guid("1921B540-2E5B-4D05-BDD9-D889FBE9E2F9"), "querycaseid", MetadataRender.querycaseid));
            Add(new RenderDefinition(new Guid("71BB5DC1-F3C1-47EF-B884-8551D6A541C6"), "querycasesolutiondate", MetadataRender.querycasesolutiondate));
            Add(new RenderDefinition(new Guid("9BAA4171-BA11-4FD7-95D3-43CABED67644"), "querycasestate", MetadataRender.querycasestate));
            // The first of three triples: username, fullname and position under the "queryuser"
            // prefix. "querycreator" and "queryprevioususer" repeat the same suffix order further
            // down.
            Add(new RenderDefinition(new Guid("A700D8C9-88E4-48A5-8CB1-2C8CB4C2A31B"), "queryuserusername", MetadataRender.queryuserusername));
            Add(new RenderDefinition(new Guid("B91D4A17-D419-4FAE-8334-F2BEA6060491"), "queryuserfullname", MetadataRender.queryuserfullname));
            Add(new RenderDefinition(new Guid("75B0EF42-27E2-4CD9-A2E2-3C492BA5431D"), "queryuserposition", MetadataRender.queryuserposition));
            // Five "querytask" names come next: state, entrydate, expirydate, currenttask and
            // previoustask. They sit between the two halves of the queryuser names.
            Add(new RenderDefinition(new Guid("FD246B8D-70CA-43AD-9916-7FDA7E5BF8D8"), "querytaskstate", MetadataRender.querytaskstate));
            Add(new RenderDefinition(new Guid("0B3B7197-0D97-40B9-A474-C51DB5890E7F"), "querytaskentrydate", MetadataRender.querytaskentrydate));
            Add(new RenderDefinition(new Guid("01B19BB3-266E-442F-9E77-F435D47CCE83"), "querytaskexpirydate", MetadataRender.querytaskexpirydate));
            Add(new RenderDefinition(new Guid("BB8B662D-B8A9-4857-8D40-B8C8253B6723"), "querytaskcurrenttask", MetadataRender.querytaskcurrenttask));
            Add(new RenderDefinition(new Guid("2D6EB121-45F8-4D42-9E17-7E7E5690F295"), "querytaskprevioustask", MetadataRender.querytaskprevioustask));
            // "queryusercurrentuser" and "queryuserprevioususer" share the "queryuser" prefix with
            // the triple above but come after the task names. A lookup by prefix would have to
            // gather entries from both places.
            Add(new RenderDefinition(new Guid("59DAE7E2-9E63-4ACE-ACF9-2E6702EB8645"), "queryusercurrentuser", MetadataRender.queryusercurrentuser));
            Add(new RenderDefinition(new Guid("6ED0648D-08C7-4083-92F4-380431998394"), "queryuserprevioususer", MetadataRender.queryuserprevioususer));
            // The second triple, creator username, fullname and position, repeats the suffix order
            // of the queryuser triple.
            Add(new RenderDefinition(new Guid("2F6E0306-02E5-419C-879F-2E4AC822B943"), "querycreatorusername", MetadataRender.querycreatorusername));
            Add(new RenderDefinition(new Guid("A4E72027-E086-4A50-9C5C-7AF7CFD81E38"), "querycreatorfullname", MetadataRender.querycreatorfullname));
            Add(new RenderDefinition(new Guid("939FC1A3-1D53-4AA2-A00C-0693BBB7B730"), "querycreatorposition", MetadataRender.querycreatorposition));
            // The third triple, previous-user username, fullname and position, completes three
            // sets with identical suffixes. Each of the nine entries still has its own Guid and
            // render member.
            Add(new RenderDefinition(new Guid("DC1EB963-6917-414B-BF1D-E656DBCD89C9"), "queryprevioususerusername", MetadataRender.queryprevioususerusername));
            Add(new RenderDefinition(new Guid("72A1CC66-DCA7-471F-9C64-FBB6D613A1A3"), "queryprevioususerfullname", MetadataRender.queryprevioususerfullname));
            Add(new RenderDefinition(new Guid("908C42EF-0145-43F2-877F-509F6F757A76"), "queryprevioususerposition", MetadataRender.queryprevioususerposition));
            // "querycascadingcombo" mirrors the plain "cascadingcombo" entry near the top. It has
            // its own Guid and render member.
            Add(new RenderDefinition(new Guid("91CEDF0B-CEA5-4240-83E7-AF0ECC25200D"), "querycascadingcombo", MetadataRender.querycascadingcombo));
            // The last three lines stand outside every prefix family. "comboselected" differs from
            // "combo" in both id and render member.
            Add(new RenderDefinition(new Guid("752FD197-8795-4370-AD3A-1A346A73283B"), "comboselected", MetadataRender.comboselected));
            // "userpassword" is paired with MetadataRender.userpassword, in the same shape as
            // every other entry.
            Add(new RenderDefinition(new Guid("AAA4C5F6-D066-4C63-B5D6-CB9C08857BA5"), "userpassword", MetadataRender.userpassword));
            // "getuser" is the final call. An entry added after it is reached only if every Guid
            // literal above parses, and it compiles only if MetadataRender declares the member it
            // names.
            Add(new RenderDefinition(new Guid("985F3DF8-A2F9-44FE-B36A-4037AED12141"), "getuser", MetadataRender.getuser));
		}
    }
}
