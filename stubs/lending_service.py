#!/usr/bin/env python3
"""Stand-in for the library lending service (not the real service).

A small HTTP server, standard library only, that answers what the reader program asks the
lending service: minimum version, library list, partner libraries, credential layouts,
sign-in (session cookie), the signed-in user's loans, the loans' ACSM files, the library's
catalogue page, the terms and privacy pages and the DRM service's vendor list. Its made-up
data is in lending_data.json next to this file. It activates nothing and fulfils nothing:
that is the DRM engine's business.

Listens on 127.0.0.1 only; port from --port N, else env LENDING_PORT, else 8765.
"""
import argparse, base64, hashlib, hmac, html, json, os, secrets, sys, time, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs, quote
from xml.sax.saxutils import escape

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "lending_data.json"), encoding="utf-8"))
LIBS = {l["clientId"]: l for l in DATA["libraries"]}
SESSIONS = {}                      # JSESSIONID -> (library clientId, user id)
STARTED = int(time.time() * 1000) - 2 * 86400000    # every loan began two days before the start
HMAC_KEY = secrets.token_bytes(16)
BASE = ""                          # http://127.0.0.1:<port>, set in main()

def resource_of(record_id):
    return "urn:uuid:" + str(uuid.uuid5(uuid.NAMESPACE_OID, "stand-in-book:" + record_id))

def loan_end(loan):
    return STARTED + loan["days"] * 86400000

def iso(ms):
    return time.strftime("%Y-%m-%dT%H:%M:%SZ", time.gmtime(ms / 1000))

def loan_urls(loan):
    """[url, type] per download of a loan; the ebook one is the loan's ACSM file."""
    urls = []
    for t in loan["types"]:
        if t == "TIPO_EBOOK":
            u = "%s/lib/%s/acsm/%s.acsm?resid=%s&type=%s" % (BASE, loan["library"], loan["loanId"],
                                                          quote(resource_of(loan["recordId"]), safe=""), t)
        else:
            u = "%s/lib/%s/stream/%s?type=%s" % (BASE, loan["library"], loan["loanId"], t)
        urls.append([u, t])
    return urls

def find_loan(lib, lid):
    return next((l for l in DATA["loans"] if l["library"] == lib and l["loanId"] == lid and loan_end(l) > time.time() * 1000), None)

def user_loans(lib, user):
    return [l for l in DATA["loans"] if l["library"] == lib and l["user"] == user and loan_end(l) > time.time() * 1000]

def loans_answer(lib, user, session):
    """The loans in the shape the program's sync tries (libtoolbarcontrol.xaml.cs:102-185).
    Libraries with "urls": "list" send urlsDownload as lists of lists (Loan2: Respuesta3, or
    Respuesta4 for one loan). The others send {"item": [...]}: a list of them per loan (Loan3,
    Respuesta5) when some loan has more than one download or there are no loans, else one per
    loan (Loan, Respuesta), or a single loan object (Respuesta2) when there is one loan."""
    loans = user_loans(lib, user)
    def common(l):
        return {"endDate": str(loan_end(l)), "recordId": l["recordId"], "startDate": str(STARTED), "loanId": l["loanId"]}
    if LIBS[lib]["urls"] == "list":
        items = [dict(common(l), urlsDownload=loan_urls(l), relatedRecords=[]) for l in loans]
    elif not loans or any(len(l["types"]) > 1 for l in loans):
        items = [dict(common(l), urlsDownload=[{"item": u} for u in loan_urls(l)], relatedRecords=[]) for l in loans]
        return {"response": {"type": "loans", "loan": items}, "session": session}
    else:
        items = [dict(common(l), type="ebook", urlsDownload={"item": loan_urls(l)[0]}) for l in loans]
    return {"response": {"type": "loans", "loan": items[0] if len(items) == 1 else items}, "session": session}

def acsm(loan):
    """A loan's fulfilment token in the adept namespace (read by Functions.AbrirXML,
    Logic/ACSMBook.cs LoadProperties and libtoolbarcontrol.xaml.cs:243-252). operatorURL is
    where the DRM engine would fulfil it: the stand-in does not answer there (404). The hmac is
    made with a key of this run only, so that the token is complete, not to be checked."""
    book, lib, end = DATA["books"][loan["recordId"]], loan["library"], loan_end(loan)
    res = resource_of(loan["recordId"])
    meta = "".join("<dc:%s>%s</dc:%s>" % (k, escape(v), k) for k, v in [
        ("title", book["title"]), ("creator", book["creator"]), ("publisher", book["publisher"]),
        ("identifier", loan["recordId"]), ("format", book["format"]), ("language", book["language"]),
        ("date", book["date"])])
    body = ("<distributor>urn:uuid:%s</distributor><operatorURL>%s/lib/%s/fulfillment</operatorURL>"
            "<transaction>%s</transaction><purchase>%s</purchase><expiration>%s</expiration>"
            "<resourceItemInfo><resource>%s</resource><resourceItem>0</resourceItem><metadata>%s</metadata>"
            "<licenseToken><resource>%s</resource><permissions><display><until>%s</until></display>"
            "</permissions></licenseToken></resourceItemInfo>") % (
        uuid.uuid5(uuid.NAMESPACE_OID, "stand-in-library:" + lib), BASE, lib, loan["loanId"],
        iso(STARTED), iso(end), res, meta, res, iso(end))
    mac = base64.b64encode(hmac.new(HMAC_KEY, body.encode("utf-8"), hashlib.sha1).digest()).decode()
    return ('<?xml version="1.0" encoding="utf-8"?>\n<fulfillmentToken fulfillmentType="loan" auth="user" '
            'xmlns="http://ns.adobe.com/adept" xmlns:dc="http://purl.org/dc/elements/1.1/">%s<hmac>%s</hmac>'
            '</fulfillmentToken>\n') % (body, mac)

def page(title, inner):
    return ('<!DOCTYPE html>\n<html><head><meta charset="utf-8"><title>%s</title></head><body>'
            '<div id="head02"><h1>%s</h1><p>Stand-in for the library lending service.</p></div>%s</body></html>\n'
            % (html.escape(title), html.escape(title), inner))

def home_page(lib, user):
    """The library's catalogue page (library url + Recursos.cliente + "#n"); sections 1
    catalogue, 2 loans, 3 reservations, 4 registration, 6 history (App.seccionWeb)."""
    li = lambda rows: "<ul>%s</ul>" % "".join("<li>%s</li>" % r for r in rows) if rows else "<p>None.</p>"
    books = DATA["books"]
    cat = [html.escape("%s - %s" % (b["title"], b["creator"])) for b in books.values()]
    if user is None:
        loans = "<p>Not signed in: sign in from the program.</p>"
    else:
        loans = li(["%s: %s (until %s)" % (html.escape(books[l["recordId"]]["title"]), " ".join(
            '<a href="%s">%s</a>' % (html.escape(u), t) for u, t in loan_urls(l)), iso(loan_end(l))[:10])
            for l in user_loans(lib, user)])
    return page(LIBS[lib]["name"], '<h2 id="1">Catalogue</h2>%s<h2 id="2">My loans%s</h2>%s'
                '<h2 id="3">Reservations</h2><p>None.</p><h2 id="4">Registration</h2><p>Ask at the library '
                'desk for a card.</p><h2 id="6">History</h2><p>None.</p>' % (
                    li(cat), "" if user is None else " (" + html.escape(user) + ")", loans))

def check_login(lib, user, password):
    u = user.strip().upper()
    for rec in DATA["users"]:
        if rec["library"] != lib or rec["password"] != password.strip():
            continue
        if (u and u in (rec["id"].upper(), rec.get("card", "").upper())) or (not u and LIBS[lib].get("codeOnly")):
            return rec["id"]
    return None

def vendor_list():
    methods = "".join('<signInMethod method="%s">%s</signInMethod>' % (escape(l["clientId"]), escape(l["name"]))
                      for l in DATA["libraries"] if DATA["appsId"] in l["appsId"])
    return ('<?xml version="1.0" encoding="utf-8"?>\n<authenticationServiceInfo xmlns="http://ns.adobe.com/adept">'
            '<signInMethods>%s</signInMethods></authenticationServiceInfo>\n' % methods)

TEXT_PAGES = {
    "/terms/en": ("Terms of use", "<p>Stand-in terms of use: books are lent for the loan period only.</p>"),
    "/terms/es": ("Condiciones de uso", "<p>Condiciones de uso de prueba: los libros se prestan solo durante el plazo del prestamo.</p>"),
    "/docs/privacy": ("Privacy policy", "<p>Stand-in privacy policy: this service keeps sessions in memory only.</p>"),
    "/download/WIN32": ("Download", "<p>No newer version to download from the stand-in.</p>"),
}

class Handler(BaseHTTPRequestHandler):
    def send(self, code, body, ctype="application/json; charset=utf-8", headers=()):
        data = (json.dumps(body) if ctype.startswith("application/json") else body).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        for k, v in headers:
            self.send_header(k, v)
        self.end_headers()
        self.wfile.write(data)

    def session(self, lib):
        """The signed-in user of this library, from the JSESSIONID cookie, else None."""
        for part in (self.headers.get("Cookie") or "").split(";"):
            name, _, value = part.strip().partition("=")
            if name == "JSESSIONID" and SESSIONS.get(value, (None,))[0] == lib:
                return SESSIONS[value][1], value
        return None, None

    def do_GET(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        p = url.path.rstrip("/") or "/"
        parts = p.strip("/").split("/")
        if p == "/libraries":
            return self.send(200, [{"id": l["id"], "clientId": l["clientId"], "name": l["name"], "url": "%s/lib/%s" % (BASE, l["clientId"]), "appsId": l["appsId"]}
                                   for l in DATA["libraries"]])
        if p == "/partners":
            return self.send(200, DATA["partners"])
        if p == "/credentials":
            return self.send(200, [{"clientId": c, "credentials": v} for c, v in DATA["credentials"].items()])
        if len(parts) == 3 and parts[0] == "minversion":
            return self.send(200, [dict(v, download="%s/download/%s" % (BASE, v["os"])) for v in DATA["versions"]
                                   if v["os"].upper() == parts[1].upper() and v["appsId"] == parts[2]])
        if p in TEXT_PAGES:
            return self.send(200, page(*TEXT_PAGES[p]), "text/html; charset=utf-8")
        if p == "/adept/AuthenticationServiceInfo":
            return self.send(200, vendor_list(), "application/xml; charset=utf-8")
        if len(parts) < 2 or parts[0] != "lib" or parts[1] not in LIBS:
            return self.send(404, {"error": "not found"})
        lib, rest = parts[1], parts[2:]
        user, sid = self.session(lib)
        if not rest:
            return self.send(200, home_page(lib, user), "text/html; charset=utf-8")
        if rest == ["loans"]:
            if user is None:
                return self.send(401, {"error": "not signed in"})
            return self.send(200, loans_answer(lib, user, sid))
        if len(rest) == 2 and rest[0] == "acsm" and rest[1].endswith(".acsm"):
            loan = find_loan(lib, rest[1][:-5])     # no session needed: DescargarLibro sends no cookie
            if loan is None or "TIPO_EBOOK" not in loan["types"] or \
                    q.get("resid", resource_of(loan["recordId"])) != resource_of(loan["recordId"]):
                return self.send(404, {"error": "no such loan"})
            return self.send(200, acsm(loan), "application/vnd.adobe.adept+xml")
        if len(rest) == 2 and rest[0] in ("stream", "reader"):
            loan = find_loan(lib, rest[1])
            if user is None:
                return self.send(401, {"error": "not signed in"})
            if loan is None or loan["user"] != user or set(loan["types"]) <= {"TIPO_EBOOK"}:
                return self.send(404, {"error": "no such loan"})
            if rest[0] == "stream":
                return self.send(302, "", "text/plain", [("Location", "%s/lib/%s/reader/%s" % (BASE, lib, loan["loanId"]))])
            title = DATA["books"][loan["recordId"]]["title"]
            return self.send(200, page(title, "<p>On-line reading (stand-in): %s.</p>" % html.escape(title)), "text/html; charset=utf-8")
        return self.send(404, {"error": "not found"})

    def do_POST(self):
        """Sign-in: the form user=..&pass=.. (Functions.UserLogin) posted to the library's /login."""
        parts = urlsplit(self.path).path.strip("/").split("/")
        if len(parts) != 3 or parts[0] != "lib" or parts[1] not in LIBS or parts[2] != "login":
            return self.send(404, {"error": "not found"})
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        form = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        uid = check_login(parts[1], form.get("user", ""), form.get("pass", ""))
        if uid is None:
            return self.send(401, {"error": "wrong user or password"})
        sid = secrets.token_hex(16)
        SESSIONS[sid] = (parts[1], uid)
        return self.send(200, {"session": sid, "user": uid}, headers=[("Set-Cookie", "JSESSIONID=%s; Path=/; HttpOnly" % sid)])

def main():
    global BASE
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--port", type=int, default=int(os.environ.get("LENDING_PORT", "8765")))
    port = ap.parse_args().port
    BASE = "http://127.0.0.1:%d" % port
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("lending service stand-in on %s" % BASE, file=sys.stderr)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass

if __name__ == "__main__":
    main()
