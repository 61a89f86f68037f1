#!/usr/bin/env python3
"""Writes the small made-up .xlsx workbooks in Data/ used by the Excel import tests.

Run from this folder: python3 make_workbooks.py. Cells are inline strings or numbers; None is an
empty cell, written in row 1 as a formatted empty cell, so that it belongs to the sheet's used range
as an empty, formatted header cell in an Excel export does."""
import zipfile
from xml.sax.saxutils import escape

CONTENT_TYPES = """<?xml version="1.0" encoding="UTF-8" standalone="yes"?>
<Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types">
<Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/>
<Default Extension="xml" ContentType="application/xml"/>
<Override PartName="/xl/workbook.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"/>
{sheets}</Types>"""
ROOT_RELS = """<?xml version="1.0" encoding="UTF-8" standalone="yes"?>
<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">
<Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" Target="xl/workbook.xml"/>
</Relationships>"""
R_NS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships"


def column(i):
    name = ""
    i += 1
    while i:
        i, r = divmod(i - 1, 26)
        name = chr(65 + r) + name
    return name


def sheet_xml(rows, width):
    out = ['<?xml version="1.0" encoding="UTF-8" standalone="yes"?>',
           '<worksheet xmlns="http://schemas.openxmlformats.org/spreadsheetml/2006/main">',
           '<dimension ref="A1:%s%d"/><sheetData>' % (column(width - 1), len(rows))]
    for r, row in enumerate(rows, 1):
        out.append('<row r="%d">' % r)
        for c, value in enumerate(row):
            ref = "%s%d" % (column(c), r)
            if value is None:
                if r == 1:
                    out.append('<c r="%s" s="0"/>' % ref)  # a formatted, empty header cell
                continue
            if isinstance(value, (int, float)):
                out.append('<c r="%s"><v>%s</v></c>' % (ref, value))
            else:
                out.append('<c r="%s" t="inlineStr"><is><t xml:space="preserve">%s</t></is></c>' % (ref, escape(value)))
        out.append('</row>')
    out.append('</sheetData></worksheet>')
    return "".join(out)


def write(path, sheets):
    """sheets: list of (name, rows, width)."""
    with zipfile.ZipFile(path, "w", zipfile.ZIP_DEFLATED) as z:
        overrides = "".join(
            '<Override PartName="/xl/worksheets/sheet%d.xml" ContentType="application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"/>\n' % (i + 1)
            for i in range(len(sheets)))
        z.writestr("[Content_Types].xml", CONTENT_TYPES.format(sheets=overrides))
        z.writestr("_rels/.rels", ROOT_RELS)
        z.writestr("xl/workbook.xml",
                   '<?xml version="1.0" encoding="UTF-8" standalone="yes"?>'
                   '<workbook xmlns="http://schemas.openxmlformats.org/spreadsheetml/2006/main" xmlns:r="%s"><sheets>%s</sheets></workbook>'
                   % (R_NS, "".join('<sheet name="%s" sheetId="%d" r:id="rId%d"/>' % (escape(n), i + 1, i + 1)
                                    for i, (n, _, _) in enumerate(sheets))))
        z.writestr("xl/_rels/workbook.xml.rels",
                   '<?xml version="1.0" encoding="UTF-8" standalone="yes"?>'
                   '<Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships">%s</Relationships>'
                   % "".join('<Relationship Id="rId%d" Type="%s/worksheet" Target="worksheets/sheet%d.xml"/>' % (i + 1, R_NS, i + 1)
                             for i in range(len(sheets))))
        for i, (_, rows, width) in enumerate(sheets):
            z.writestr("xl/worksheets/sheet%d.xml" % (i + 1), sheet_xml(rows, width))


# BRITELIN export: headers in row 1 and one column more in the used range, a customer row, then
# one appliance with a measurement and a visual inspection on one date, then a second customer with
# one appliance that failed its functional test. The parser reads the last sheet in name order
# ("Report"); "Info" is not read.
BRITELIN_HEADERS = ["ID", "Name", "Type", "Additional information", "Test evaluation", "Result",
                    "Used test instruments", "Serial No.", "Inspectors", "Test name", "Test results",
                    "Limit", "POM_WO_SZBZ", "POM_WO_OIEUBZ", "POM_MW_PMAX", None]
britelin = [
    BRITELIN_HEADERS,
    ["C-1", "Acme Works", "Customer", "Address: Mill Lane 4\nCity: Eastfield\nPostcode: 10-200",
     None, None, None, None, None, None, None, None, None, None],
    ["D-7", "Bench drill", "Appliance", "Serial no.: SN-5521\nManufacturer: Tooling Co\nProtection class: first_with_third",
     "2024-03-05 10:30:00", "Pozytywny", "Meter", "WC0001", "J. Smith", "RPE", 0.12, "< 0.3", None, None],
    ["D-7", "Bench drill", "Appliance", None,
     "2024-03-05 10:30:00", "Pozytywny", "Meter", "WC0001", "J. Smith", "VisualInspection", None, None, "True", "True"],
    ["C-2", "Borough Hall", "Customer", "City: Westgate",
     None, None, None, None, None, None, None, None, None, None],
    ["D-9", "Heater", "Appliance", None,
     "2024-03-06 09:00:00", "Pozytywny", "Meter", "WC0001", "J. Smith", "RPE", 0.2, "< 0.3", None, None],
    ["D-9", "Heater", "Appliance", None,
     "2024-03-06 09:00:00", "Negatywny", "Meter", "WC0001", "J. Smith", "FunctionalTest", None, None, None, None, 1200],
]
write("Data/britelin.xlsx", [("Info", [["made-up test data"]], 1), ("Report", britelin, len(BRITELIN_HEADERS))])

# Dutch BRITELIN export: the overall result and the measured value are both headed "Resultaat"; the
# header row has no empty cell.
BRITELIN_NL_HEADERS = ["ID", "Naam", "Type", "Extra informatie", "Tests", "Resultaat", "Testnaam", "Resultaat",
                       "Limit"]
britelin_nl = [
    BRITELIN_NL_HEADERS,
    ["K-1", "Gemeentehuis", "Klant", "Plaats: Utrecht", None, None, None, None, None],
    ["A-1", "Boormachine", "Apparaat/Te testen apparaat", "Serienummer: SN-77",
     "2024-03-05 10:30:00", "Pozytywny", "RPE", 0.12, "< 0.3"],
]
write("Data/britelin_nl.xlsx", [("Rapport", britelin_nl, len(BRITELIN_NL_HEADERS))])

# BRITELIN rows whose additional information is missing, has no colon, or lists a property's
# address; the "Notes" column is not in the mapping.
BRITELIN_ROWS_HEADERS = ["ID", "Notes", "Name", "Type", "Additional information", "Test evaluation", "Result",
                         "Test name", "Test results", "Limit", None]
britelin_rows = [
    BRITELIN_ROWS_HEADERS,
    ["K-1", "note", "Town Hall", "Customer", None, None, None, None, None, None],
    ["P-1", "note", "Annex", "Object", "Address: Mill Lane 4\nPostcode: 10-200\nCity: Eastfield",
     None, None, None, None, None],
    ["D-1", "note", "Drill", "Appliance", "Serial no.: SN-1\nProtection class: first", "2024-03-05 10:30:00", "Pozytywny",
     "RPE", 0.12, "< 0.3"],
    ["D-1", "note", "Drill", "Appliance", None, "2024-03-06 10:30:00", "Pozytywny", "RPE", 0.11, "< 0.3"],
    ["D-2", "note", "Kettle", "Appliance", None, "2024-03-05 10:30:00", "Pozytywny", "RPE", 0.2, "< 0.3"],
    ["D-3", "note", "Lamp", "Appliance", "Spare lamp", "2024-03-05 10:30:00", "Pozytywny", "RPE", 0.1, "< 0.3"],
]
write("Data/britelin_rows.xlsx", [("Report", britelin_rows, len(BRITELIN_ROWS_HEADERS))])

# XLS import: a customer/device list mapped through ResultBindins; two rows of one customer.
customers = [
    ["Customer", "Customer no", "City", "Device", "Device no", "Serial"],
    ["Acme Works", "K-100", "Eastfield", "Bench drill", "D-7", "SN-5521"],
    ["Acme Works", "K-100", "Eastfield", "Kettle", "D-8", None],
    ["Borough Hall", "K-200", "Westgate", "Heater", "D-9", 4471],
]
write("Data/customers.xlsx", [("Devices", customers, 6)])
