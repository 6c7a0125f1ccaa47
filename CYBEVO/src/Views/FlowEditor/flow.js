// CYBEVO visual editor page: shows a workflow as nodes in flow order and edits a copy of it.
// It speaks FlowEditorHost's protocol (Views/FlowEditorHost.cs): every message in both directions
// is a JSON string; Bridge.flush() returns the current workflow as a JSON string. Nothing is fetched.
"use strict";

// Built-in English texts; the host may send Flow_<key> translations in load.strings.
var T = {
  initialData: "Initial data", trigger: "Trigger", actions: "Actions", onError: "On error",
  doBranch: "Do", elseBranch: "Else", branch: "Branch", nested: "Actions", none: "(none)",
  noSelection: "Select a node to edit it.", name: "Name", enabled: "Enabled", description: "Description",
  parameters: "Parameters (JSON)", invalidJson: "Not valid JSON; the change is not applied.",
  schema: "Parameters it takes", lastOutput: "Last output", noOutput: "No output yet.",
  test: "Test", cancel: "Cancel", preview: "Preview mail", showInJson: "Show in JSON", testing: "Testing…",
  connector: "Connector", printer: "Printer", paperSize: "Paper size", paperSource: "Paper source",
  resolution: "Resolution", mailClient: "Mail program", defaultOption: "(default)", pdfPrinters: "PDF printers",
  printers: "Printers", capsError: "Printer settings not available: ", presets: "Parameter presets",
  xrFields: "Invoice fields", commentsText: "This workflow holds {0} comment(s), {1} of them above actions.",
  commentsConvert: "Keep them as descriptions", commentsDrop: "Drop them", clearData: "Clear run data",
  error: "Error", offline: "offline", triggerOutput: "Trigger output", runState: "Last run: "
};
var S = {};
function t(key) { return S[key] || T[key]; }

var wf = {};              // the edited copy of the loaded workflow
var schemas = {};
var paramSetKeys = [];
var connectors = [], printers = [], pdfPrinters = [], caps = {}, mailClients = null, xrCatalog = null;
var runData = {}, runTrigger = null, runState = "";
var selected = null;      // { kind: "initial"|"trigger"|"action", obj }
var testing = null;       // name of the node under test

function post(m) { window.chrome.webview.postMessage(JSON.stringify(m)); }
function changed() { post({ type: "changed", workflow: wf }); }
function el(tag, props, children) {
  var e = document.createElement(tag);
  for (var k in props || {}) {
    if (k === "text") e.textContent = props[k];
    else if (k === "cls") e.className = props[k];
    else if (k.indexOf("on") === 0) e.addEventListener(k.substring(2), props[k]);
    else e[k] = props[k];
  }
  (children || []).forEach(function (c) { if (c) e.appendChild(c); });
  return e;
}
function format(s) { var a = arguments; return s.replace(/\{(\d+)\}/g, function (_, i) { return a[+i + 1]; }); }

var Bridge = { flush: function () { return JSON.stringify(wf); } };
window.Bridge = Bridge;

// ---------- nodes ----------

function actionsOf(list) { return Array.isArray(list) ? list.filter(function (a) { return a && typeof a === "object"; }) : []; }

function nestedLists(action) {
  var p = action.Parameters || {};
  var out = [];
  if (Array.isArray(p.Do)) out.push([t("doBranch"), p.Do]);
  if (Array.isArray(p.Else)) out.push([t("elseBranch"), p.Else]);
  if (Array.isArray(p.Branches)) p.Branches.forEach(function (b, i) {
    if (b && Array.isArray(b.Actions)) out.push([t("branch") + " " + (i + 1), b.Actions]);
  });
  if (Array.isArray(p.Actions)) out.push([t("nested"), p.Actions]);
  return out;
}

function dotClass(name) {
  var o = runData[name];
  if (!o) return "";
  var s = JSON.stringify(o);
  if (/"Status"\s*:\s*"(Failed|Error)"|"Error"\s*:\s*"[^"]/.test(s)) return "err";
  if (/"Warnings?"\s*:\s*\[\s*[^\]\s]/.test(s)) return "warn";
  return "ok";
}

function nodeRow(label, type, kind, obj, depth) {
  var row = el("div", { cls: "node" + (selected && selected.obj === obj ? " sel" : "") + (obj && obj.Enabled === false ? " off" : "") }, [
    el("span", { cls: "dot " + (kind === "action" ? dotClass(obj.Name) : "") }),
    el("span", { text: label }),
    el("span", { cls: "type", text: type || "" })
  ]);
  row.style.marginLeft = (depth * 18) + "px";
  row.addEventListener("click", function () { select(kind, obj); });
  return row;
}

function renderActions(box, list, depth) {
  var items = actionsOf(list);
  if (items.length === 0) { var e = el("div", { cls: "empty", text: t("none") }); e.style.marginLeft = (depth * 18) + "px"; box.appendChild(e); return; }
  items.forEach(function (a) {
    box.appendChild(nodeRow(a.Name || "(" + (a.Type || "?") + ")", a.Type, "action", a, depth));
    nestedLists(a).forEach(function (pair) {
      var b = el("div", { cls: "branch", text: pair[0] });
      b.style.marginLeft = ((depth + 1) * 18) + "px";
      box.appendChild(b);
      renderActions(box, pair[1], depth + 1);
    });
  });
}

function renderNodes() {
  var box = document.getElementById("nodes");
  box.textContent = "";
  document.getElementById("title").textContent = wf.Name || "";
  box.appendChild(el("div", { cls: "section", text: t("initialData") }));
  // Shown even when the workflow has none; the key is only written once the user edits it.
  var initial = wf.InitialData && typeof wf.InitialData === "object" ? wf.InitialData : (selected && selected.kind === "initial" ? selected.obj : {});
  box.appendChild(nodeRow(t("initialData"), paramSetKeys.length ? t("presets") + ": " + paramSetKeys.join(", ") : "", "initial", initial, 0));
  box.appendChild(el("div", { cls: "section", text: t("trigger") }));
  if (wf.Trigger && typeof wf.Trigger === "object")
    box.appendChild(nodeRow(wf.Trigger.Name || t("trigger"), wf.Trigger.Type, "trigger", wf.Trigger, 0));
  else box.appendChild(el("div", { cls: "empty", text: t("none") }));
  box.appendChild(el("div", { cls: "section", text: t("actions") }));
  renderActions(box, wf.Actions, 0);
  if (Array.isArray(wf.OnError)) {
    box.appendChild(el("div", { cls: "section" }, [document.createTextNode(t("onError") + " "),
      el("button", { cls: "link", text: t("showInJson"), onclick: function () { post({ type: "reveal", kind: "onerror", name: "" }); } })]));
    renderActions(box, wf.OnError, 0);
  }
}

function select(kind, obj) {
  selected = { kind: kind, obj: obj };
  renderNodes();
  renderInspector();
  if (kind === "action") {
    var p = obj.Parameters || {};
    if ("Connector" in p || /"Connector"/.test(JSON.stringify(schemas[obj.Type] || {}))) post({ type: "connectors" });
    if (obj.Type === "Print") { post({ type: "printers" }); post({ type: "pdfPrinters" }); if (p.Printer) post({ type: "printerCaps", printer: p.Printer }); }
    if (obj.Type === "MAPI" && !mailClients) post({ type: "mailClients" });
    if (obj.Type === "XRechnung" && !xrCatalog) post({ type: "xrCatalog" });
  }
}

// ---------- inspector ----------

function setParam(obj, key, value) {
  obj.Parameters = obj.Parameters || {};
  obj.Parameters[key] = value;
  changed();
  renderInspector();
}

function selectBox(label, current, options, onchange) {
  var s = el("select", { onchange: function () { onchange(s.value); } });
  var seen = {};
  options.forEach(function (o) {
    if (o.group) { s.appendChild(el("optgroup", { label: o.group })); return; }
    seen[o.value] = true;
    s.appendChild(el("option", { value: o.value, text: o.text || o.value, selected: o.value === current }));
  });
  if (current !== undefined && current !== null && current !== "" && !seen[current])
    s.insertBefore(el("option", { value: current, text: current, selected: true }), s.firstChild);
  return [el("label", { text: label }), s];
}

function append(box, nodes) { nodes.forEach(function (n) { box.appendChild(n); }); }

function renderInspector() {
  var box = document.getElementById("inspector");
  box.textContent = "";
  if (!selected) { box.appendChild(el("div", { cls: "hint", text: t("noSelection") })); return; }
  var obj = selected.obj, kind = selected.kind;

  if (kind === "initial") {
    box.appendChild(el("h3", { text: t("initialData") }));
    if (paramSetKeys.length) box.appendChild(el("div", { cls: "hint", text: t("presets") + ": " + paramSetKeys.join(", ") }));
    jsonEditor(box, t("parameters"), obj, function (v) { wf.InitialData = v; selected.obj = v; });
    append(box, [el("div", { cls: "buttons" }, [el("button", { text: t("showInJson"), onclick: function () { post({ type: "reveal", kind: "initial", name: "" }); } })])]);
    return;
  }

  box.appendChild(el("h3", { text: (obj.Name || "") + "  ·  " + (obj.Type || "") }));
  var name = el("input", { type: "text", value: obj.Name || "" });
  name.addEventListener("change", function () {
    var from = obj.Name || "", to = name.value.trim();
    if (to === from) return;
    obj.Name = to;
    if (kind === "action" && from && to) {
      if (runData[from]) { runData[to] = runData[from]; delete runData[from]; }
      post({ type: "dataRename", from: from, to: to });
    }
    changed(); renderNodes(); renderInspector();
  });
  append(box, [el("label", { text: t("name") }), name]);

  if (kind === "action") {
    var en = el("input", { type: "checkbox", checked: obj.Enabled !== false, onchange: function () { obj.Enabled = en.checked; changed(); renderNodes(); } });
    append(box, [el("label", {}, [en, document.createTextNode(" " + t("enabled"))])]);
  }
  var desc = el("textarea", { value: obj.Description || "" });
  desc.style.minHeight = "50px";
  desc.addEventListener("change", function () { if (desc.value) obj.Description = desc.value; else delete obj.Description; changed(); });
  append(box, [el("label", { text: t("description") }), desc]);

  pickers(box, obj);

  jsonEditor(box, t("parameters"), obj.Parameters || {}, function (v) { obj.Parameters = v; renderNodes(); });

  var buttons = el("div", { cls: "buttons" });
  if (kind === "action") {
    if (testing === obj.Name) {
      buttons.appendChild(el("span", { cls: "hint", text: t("testing") }));
      buttons.appendChild(el("button", { text: t("cancel"), onclick: function () { post({ type: "testCancel" }); } }));
    } else {
      buttons.appendChild(el("button", { cls: "primary", text: t("test"), onclick: function () { testing = obj.Name; post({ type: "test", action: JSON.parse(JSON.stringify(obj)) }); renderInspector(); } }));
    }
    if (obj.Type === "SMTP")
      buttons.appendChild(el("button", { text: t("preview"), onclick: function () { post({ type: "mailPreview", action: JSON.parse(JSON.stringify(obj)) }); } }));
  }
  buttons.appendChild(el("button", { text: t("showInJson"), onclick: function () { post({ type: "reveal", kind: kind, name: obj.Name || "" }); } }));
  box.appendChild(buttons);

  if (kind === "action" && obj.Type === "XRechnung") xrFields(box, obj);

  if (schemas[obj.Type]) { box.appendChild(el("label", { text: t("schema") })); box.appendChild(el("pre", { text: JSON.stringify(schemas[obj.Type], null, 2) })); }

  box.appendChild(el("label", { text: kind === "trigger" ? t("triggerOutput") : t("lastOutput") }));
  var out = kind === "trigger" ? runTrigger : runData[obj.Name];
  box.appendChild(out ? el("pre", { text: JSON.stringify(out, null, 2) }) : el("div", { cls: "hint", text: t("noOutput") }));
  if (runState) box.appendChild(el("div", { cls: "hint", text: t("runState") + runState }));
}

function jsonEditor(box, label, value, apply) {
  var area = el("textarea", { value: JSON.stringify(value, null, 2) });
  var err = el("div", { cls: "error" });
  area.addEventListener("input", function () {
    try { var v = JSON.parse(area.value); err.textContent = ""; apply(v); changed(); }
    catch (e) { err.textContent = t("invalidJson"); }
  });
  append(box, [el("label", { text: label }), area, err]);
}

function pickers(box, obj) {
  var p = obj.Parameters || {};
  if (selected.kind === "action" && ("Connector" in p || /"Connector"/.test(JSON.stringify(schemas[obj.Type] || {}))))
    append(box, selectBox(t("connector"), p.Connector || "", [{ value: "", text: t("none") }].concat(connectors.map(function (c) { return { value: c.name, text: c.name + (c.baseUrl ? "  (" + c.baseUrl + ")" : "") }; })),
      function (v) { setParam(obj, "Connector", v); }));
  if (obj.Type === "Print") {
    var opts = [{ value: "default", text: t("defaultOption") }, { group: t("printers") }]
      .concat(printers.map(function (x) { return { value: x.name, text: x.name + (x.isDefault ? " ★" : "") + (x.offline ? " (" + t("offline") + ")" : "") }; }))
      .concat([{ group: t("pdfPrinters") }])
      .concat(pdfPrinters.map(function (x) { return { value: x.name, text: x.name + (x.folder ? "  → " + x.folder : "") }; }));
    append(box, selectBox(t("printer"), p.Printer || "default", opts, function (v) { setParam(obj, "Printer", v); post({ type: "printerCaps", printer: v }); }));
    var c = caps[p.Printer || "default"];
    if (c && c.error) box.appendChild(el("div", { cls: "error", text: t("capsError") + c.error }));
    else if (c) {
      [["PaperSize", "paperSize", c.paperSizes], ["PaperSource", "paperSource", c.paperSources], ["Resolution", "resolution", c.resolutions]].forEach(function (f) {
        append(box, selectBox(t(f[1]), p[f[0]] || "default", [{ value: "default", text: t("defaultOption") }].concat((f[2] || []).map(function (v) { return { value: String(v) }; })),
          function (v) { setParam(obj, f[0], v); }));
      });
    }
  }
  if (obj.Type === "MAPI" && mailClients) {
    var list = [{ value: "Default", text: t("defaultOption") }].concat((mailClients.clients || []).map(function (m) {
      return { value: m.name, text: m.name + (m.bits ? " (" + m.bits + "-bit)" : "") + (m.isDefault ? " ★" : "") + (m.problem ? " – " + m.problem : "") };
    }));
    append(box, selectBox(t("mailClient"), p.Client || "Default", list, function (v) { setParam(obj, "Client", v); }));
  }
}

function getPath(o, path) { return path.split(".").reduce(function (x, k) { return x && typeof x === "object" ? x[k] : undefined; }, o); }
function setPath(o, path, value) {
  var keys = path.split("."), x = o;
  for (var i = 0; i < keys.length - 1; i++) { if (!x[keys[i]] || typeof x[keys[i]] !== "object" || Array.isArray(x[keys[i]])) x[keys[i]] = {}; x = x[keys[i]]; }
  if (value === "") delete x[keys[keys.length - 1]]; else x[keys[keys.length - 1]] = value;
}

function xrFields(box, obj) {
  if (!xrCatalog) return;
  box.appendChild(el("label", { text: t("xrFields") + (xrCatalog.spec ? " — " + xrCatalog.spec : "") }));
  var repeating = {};
  (xrCatalog.groups || []).forEach(function (g) { if (g.rep) repeating[g.path] = true; });
  var inv = (obj.Parameters && obj.Parameters.Invoice && typeof obj.Parameters.Invoice === "object") ? obj.Parameters.Invoice : {};
  var list = el("div");
  (xrCatalog.fields || []).forEach(function (f) {
    var parts = f.path.split("."), inRow = false;
    for (var i = 1; i < parts.length; i++) if (repeating[parts.slice(0, i).join(".")]) inRow = true;
    if (inRow) return;
    var v = getPath(inv, f.path);
    var input = el("input", { type: "text", value: v === undefined || v === null ? "" : (typeof v === "object" ? JSON.stringify(v) : String(v)), placeholder: f.ex || "", title: f.desc || "" });
    input.addEventListener("change", function () {
      obj.Parameters = obj.Parameters || {};
      if (!obj.Parameters.Invoice || typeof obj.Parameters.Invoice !== "object") obj.Parameters.Invoice = {};
      setPath(obj.Parameters.Invoice, f.path, input.value);
      changed(); renderInspector();
    });
    list.appendChild(el("div", { cls: "xr-row" }, [el("span", {}, [document.createTextNode(f.id + " " + f.name + " "), f.req ? el("span", { cls: "req", text: "*" }) : null]), input]));
  });
  box.appendChild(list);
}

// ---------- messages from the host ----------

function toast(text) {
  var e = document.getElementById("toast");
  e.textContent = text; e.hidden = false;
  clearTimeout(toast.timer);
  toast.timer = setTimeout(function () { e.hidden = true; }, 3500);
}

function showComments(c) {
  var n = document.getElementById("notice");
  n.textContent = "";
  if (!c || !c.total) { n.hidden = true; return; }
  n.appendChild(el("span", { text: format(t("commentsText"), c.total, c.convertible) }));
  n.appendChild(el("button", { text: t("commentsConvert"), onclick: function () { post({ type: "comments", mode: "convert" }); n.hidden = true; } }));
  n.appendChild(el("button", { text: t("commentsDrop"), onclick: function () { post({ type: "comments", mode: "drop" }); n.hidden = true; } }));
  n.hidden = false;
}

function findByName(list, name) {
  var found = null;
  actionsOf(list).forEach(function (a) {
    if (found) return;
    if (a.Name === name) found = a;
    else nestedLists(a).forEach(function (pair) { found = found || findByName(pair[1], name); });
  });
  return found;
}

function onHostMessage(m) {
  switch (m.type) {
    case "load":
      if (m.strings) S = m.strings;
      if (m.schemas) schemas = m.schemas;
      if (m.mailClients) mailClients = m.mailClients;
      wf = m.workflow && typeof m.workflow === "object" ? JSON.parse(JSON.stringify(m.workflow)) : {};
      paramSetKeys = m.paramSetKeys || [];
      var keep = selected;
      selected = null;
      if (keep && keep.kind === "trigger" && wf.Trigger) selected = { kind: "trigger", obj: wf.Trigger };
      else if (keep && keep.kind === "initial") selected = { kind: "initial", obj: wf.InitialData && typeof wf.InitialData === "object" ? wf.InitialData : {} };
      else if (keep && keep.obj && keep.obj.Name) {
        var a = findByName(wf.Actions, keep.obj.Name) || findByName(wf.OnError, keep.obj.Name);
        if (a) selected = { kind: "action", obj: a };
      }
      document.getElementById("clearData").textContent = t("clearData");
      showComments(m.comments);
      renderNodes(); renderInspector();
      break;
    case "theme": document.documentElement.setAttribute("data-theme", m.theme); break;
    case "connectors": connectors = m.connectors || []; renderInspector(); break;
    case "printers": printers = m.printers || []; renderInspector(); break;
    case "pdfPrinters": pdfPrinters = m.pdfPrinters || []; renderInspector(); break;
    case "printerCaps": caps[m.printer || "default"] = m.caps || {}; renderInspector(); break;
    case "mailClients": mailClients = m.mailClients; renderInspector(); break;
    case "xrCatalog": xrCatalog = m.xrCatalog; renderInspector(); break;
    case "testResult":
      testing = null;
      var outs = m.outputs || {};
      for (var k in outs) runData[k] = outs[k];
      if (m.result && m.name && !outs[m.name]) runData[m.name] = m.result;
      if (m.error) toast(t("error") + ": " + m.error);
      renderNodes(); renderInspector();
      break;
    case "runData":
      runData = m.outputs || {}; runTrigger = m.trigger || null; runState = m.state || "";
      renderNodes(); renderInspector();
      break;
    case "toast": toast(m.text || ""); break;
  }
}

window.chrome.webview.addEventListener("message", function (e) {
  var m;
  try { m = typeof e.data === "string" ? JSON.parse(e.data) : e.data; } catch (x) { return; }
  if (m && m.type) onHostMessage(m);
});

document.addEventListener("keydown", function (e) {
  if (e.key === "F5") { e.preventDefault(); post({ type: "key", key: "F5" }); }
  else if (e.ctrlKey && (e.key === "s" || e.key === "S")) { e.preventDefault(); post({ type: "key", key: "CtrlS" }); }
});

document.getElementById("clearData").addEventListener("click", function () {
  runData = {}; runTrigger = null; runState = "";
  post({ type: "dataClear" });
  renderNodes(); renderInspector();
});

renderNodes(); renderInspector();
post({ type: "ready", keys: Object.keys(T) });
