/* Stand-in for the calendar's client script library, which is not in the tree.
 * Plain script that defines what the calendar's markup and startup scripts call, so that no
 * script error stops the page:
 *   - the view constructors qws_MonthWeekView, qws_DayView, qws_GridDayView and
 *     qws_TimelineProView, which place the item blocks that the server rendered into their cells
 *     (the Day, WorkWeek and ResourceDay view is rendered hidden and is made visible here), and
 *     where the view's global data says so (ShowEventBob, ShowCellBob), show an item's pop-up
 *     while the pointer is on its block, and the cell pop-up by a clicked day cell or time cell;
 *   - qws_TimelineProViewGlobals.toggleGroup and qwsJSEC.qwsCAG, which show or hide the rows of
 *     TimelinePro groups;
 *   - qwsCommon.qwsTED and qwsJSEC.qwsANC, which open and close the NavCalendar pop-up of the
 *     Toolbar under its button.
 * Drag and drop and callbacks are not rebuilt.
 * The data arrays are the ones the renderers write (see RegisterEvent in
 * BaseEventCalendarRenderer.cs): an item is [id, resource, display start, display end, start,
 * end, bob id, row or column, empty cells before it, cells spanned, drag and drop].
 */

function qws_el(id) {
	return document.getElementById(id);
}

/* Position of an element's box relative to an ancestor. */
function qws_offset(el, ancestor) {
	var a = el.getBoundingClientRect(), b = ancestor.getBoundingClientRect();
	return { left: a.left - b.left + ancestor.scrollLeft, top: a.top - b.top + ancestor.scrollTop, width: a.width, height: a.height };
}

/* "2026-3-4-9-30-0" or "2026-3-04" as a Date. */
function qws_date(s) {
	var p = s.split("-");
	while (p.length < 6) p.push("0");
	return new Date(+p[0], +p[1] - 1, +p[2], +p[3], +p[4], +p[5]);
}

/* The date n units later; the unit is the name of a Date field ("Date", "Minutes", ...). */
function qws_add(d, unit, n) {
	var e = new Date(d.getTime());
	e["set" + unit](e["get" + unit]() + n);
	return e;
}

/* Shows the hidden pop-up el under the element by: moved by the distance between the two boxes,
 * whatever box it is placed in. */
function qws_popUp(el, by) {
	var a = by.getBoundingClientRect(), b = el.getBoundingClientRect();
	el.style.left = (el.offsetLeft + a.left - b.left) + "px";
	el.style.top = (el.offsetTop + a.bottom - b.top) + "px";
	el.style.zIndex = 1000;
	el.style.visibility = "visible";
}

/* Where the view shows item pop-ups (flag "true"), pointing at an item's block shows its pop-up
 * (the bob id in the item's data) by the block; leaving the block hides it. */
function qws_itemBob(item, flag) {
	var el = qws_el(item[0]), bob = qws_el(item[6]);
	if (flag != "true" || !el || !bob) return;
	el.onmouseenter = function () { qws_popUp(bob, el); };
	el.onmouseleave = function () { bob.style.visibility = "hidden"; };
}

/* Where the view shows the cell pop-up (flag "true"), clicking the cell shows the pop-up by it
 * and fills the fields that the server reads when the pop-up's button posts back: the cell's
 * start and end (n units later less a second, as the server ends a day at 23:59:59) in the
 * "-"-separated form of Util.DateTimeUtil.GetClientDate, the resource and the TimelinePro
 * group indexes. The server renders the pop-up with its ids and names renamed (qwsecid,
 * qwsecn); they are given back, so that its button posts. */
function qws_cellBob(id, flag, cell, start, unit, n, resource, groups) {
	var bob = qws_el(id + "_cbc");
	if (flag != "true" || !cell || !bob) return;
	cell.addEventListener("click", function () {
		var end = qws_add(qws_add(start, unit, n), "Seconds", -1);
		var fields = { _ssd: start, _sed: end, _sr: resource, _gi: groups };
		for (var f in fields) {
			var d = fields[f];
			qws_el(id + f).value = d.getTime ? [d.getFullYear(), d.getMonth() + 1, d.getDate(), d.getHours(), d.getMinutes(), d.getSeconds()].join("-") : d;
		}
		var els = bob.getElementsByTagName("*");
		for (var i = 0; i < els.length; i++) {
			if (els[i].hasAttribute("qwsecid")) els[i].id = els[i].getAttribute("qwsecid");
			if (els[i].hasAttribute("qwsecn")) els[i].name = els[i].getAttribute("qwsecn");
		}
		qws_popUp(bob, cell);
	});
}

/* Puts an item block over the cells from first to last, at the given top and height. */
function qws_place(item, container, first, last, top, height) {
	var el = qws_el(item[0]);
	if (!el || !first || !last) return;
	var a = qws_offset(first, container), b = qws_offset(last, container);
	el.style.position = "absolute";
	el.style.left = a.left + "px";
	el.style.width = Math.max(b.left + b.width - a.left - 2, 0) + "px";
	el.style.top = top + "px";
	el.style.height = height + "px";
}

/* Makes each cell at least the given height. */
function qws_minHeight(cells, height) {
	for (var i = 0; i < cells.length; i++)
		if (cells[i] && cells[i].offsetHeight < height) cells[i].style.height = height + "px";
}

/* Month, MultiMonths, Week and OutlookWeek: one row div per week (per day pair in OutlookWeek),
 * a header and a cell per column, the items stacked in lanes below the header. */
function qws_MonthWeekView(data) {
	var id = data[0], g = data[3], rows = g[0], cols = +g[1], rowCount = +g[2];
	var itemHeight = +g[7], cellHeight = +g[8], outlook = g[9] == "true", max = +g[12];
	this.id = id;
	for (var r = 0; r < rows.length; r++) {
		var rdiv = qws_el(id + "_mw_rdiv" + r), lanes = +rows[r][1], items = rows[r][2], cells = [];
		if (!rdiv) continue;
		for (var c = 0; c < cols; c++) {
			cells.push(qws_el(id + "_mw_row" + r + "col" + c));
			qws_cellBob(id, g[3], cells[c], qws_date(rows[r][0][c]), "Date", 1, "", "");
		}
		var shown = max > 0 ? Math.min(lanes, max) : lanes;
		qws_minHeight(cells, Math.max(cellHeight, (shown + (shown < lanes ? 1 : 0)) * itemHeight + 4));
		for (var i = 0; i < items.length; i++) {
			var it = items[i], first = +it[8], lane = +it[7];
			qws_itemBob(it, g[4]);
			// OutlookWeek columns are RowCount days apart; the offset is counted in days.
			if (outlook) first = Math.floor(first / rowCount);
			var last = Math.min(first + +it[9] - 1, cols - 1), cell = cells[first];
			if (!cell) continue;
			if (max > 0 && lane >= max) {
				qws_el(it[0]).style.display = "none";
				continue;
			}
			qws_place(it, rdiv, cell, cells[last], qws_offset(cell, rdiv).top + 2 + lane * itemHeight, itemHeight - 4);
		}
		// Each cell with hidden items gets the calendar's MoreText, a link to the day where its
		// header has one.
		if (max > 0 && lanes > max) {
			for (var i = 0; i < items.length; i++) {
				var c = outlook ? Math.floor(+items[i][8] / rowCount) : +items[i][8];
				if (+items[i][7] >= max && cells[c] && !cells[c].qwsMore) {
					cells[c].qwsMore = true;
					var more = document.createElement("div");
					more.className = g[14] || "qwsec_MoreText";
					more.style.position = "absolute";
					var link = qws_el(id + "_mw_row" + r + "colhead" + c);
					link = link && link.getElementsByTagName("a")[0];
					more.innerHTML = link ? "<a href=\"" + link.href + "\">" + g[13] + "</a>" : g[13];
					rdiv.appendChild(more);
					var o = qws_offset(cells[c], rdiv);
					more.style.left = o.left + "px";
					more.style.top = (o.top + 2 + max * itemHeight) + "px";
				}
			}
		}
	}
}

/* Day, WorkWeek and ResourceDay: a column of time slots per day (and resource), the all-day
 * items in a top area above. */
function qws_DayView(data) {
	var id = data[0], g = data[3], columns = g[0], topLanes = +g[1], topItems = g[2], resources = g[3];
	var interval = +g[6], slots = +g[7], startHour = +g[8], topHeight = +g[14];
	this.id = id;
	var main = qws_el(id + "_main");
	if (main) main.style.visibility = "visible";
	// ResourceDay's resource name cells are rendered hidden.
	for (var r = 0; qws_el(id + "_r" + r); r++) qws_el(id + "_r" + r).style.display = "";
	var sdiv = qws_el(id + "_sdiv"), tdiv = qws_el(id + "_tdiv"), tops = [];
	for (var c = 0; c < columns.length; c++) {
		var col = columns[c];
		var head = qws_el(col[5]), top = qws_el(col[6]);
		if (head) head.style.display = "";
		if (top) top.style.display = "";
		tops.push(top);
		var dayStart = qws_date(col[0]).getTime() + startHour * 3600000, lanes = Math.max(+col[2], 1);
		var colCell = qws_el(col[4]);
		for (var k = 0; k < slots; k++)
			qws_cellBob(id, g[10], qws_el(col[4] + "slot" + k), qws_add(new Date(dayStart), "Minutes", k * interval), "Minutes", interval, col[1], "");
		if (!sdiv || !colCell) continue;
		var o = qws_offset(colCell, sdiv), width = o.width / lanes;
		for (var i = 0; i < col[3].length; i++) {
			var it = col[3][i];
			qws_itemBob(it, g[11]);
			var s = Math.max(Math.floor((qws_date(it[2]).getTime() - dayStart) / 60000 / interval), 0);
			var e = Math.min(Math.ceil((qws_date(it[3]).getTime() - dayStart) / 60000 / interval), slots);
			var first = qws_el(col[4] + "slot" + s), last = qws_el(col[4] + "slot" + Math.max(e - 1, s));
			var el = qws_el(it[0]);
			if (!first || !last || !el) continue;
			var a = qws_offset(first, sdiv), b = qws_offset(last, sdiv);
			el.style.position = "absolute";
			el.style.left = (o.left + +it[7] * width) + "px";
			el.style.width = Math.max(width - 2, 0) + "px";
			el.style.top = a.top + "px";
			el.style.height = Math.max(b.top + b.height - a.top - 2, 0) + "px";
		}
	}
	if (!tdiv) return;
	qws_minHeight(tops, topLanes * topHeight + 4);
	// In ResourceDay the columns run resource by resource, each over the same days.
	var days = resources.length > 1 ? columns.length / resources.length : columns.length;
	for (var i = 0; i < topItems.length; i++) {
		var it = topItems[i], r = Math.max(resources.indexOf(it[1]), 0);
		qws_itemBob(it, g[11]);
		// An item that began before the first day counts from the first day.
		var first = r * days + Math.max(+it[8], 0), last = Math.min(r * days + +it[8] + +it[9] - 1, r * days + days - 1);
		if (!tops[first] || !tops[last]) continue;
		qws_place(it, tdiv, tops[first], tops[last], qws_offset(tops[first], tdiv).top + 2 + +it[7] * topHeight, topHeight - 4);
	}
}

/* GridDay: rows of CellsPerRow time cells, each item over the cells of its time. */
function qws_GridDayView(data) {
	var id = data[0], g = data[3], rows = g[0], topItems = g[2];
	var cellHeight = +g[4], interval = +g[5], cols = +g[6], startHour = +g[8], itemHeight = +g[14];
	this.id = id;
	// The offsets count cells from midnight; the grid starts at StartHour.
	var skip = Math.round(startHour * 60 / interval);
	for (var r = 0; r < rows.length; r++) {
		var rdiv = qws_el(id + "_gd_rdiv" + r), lanes = +rows[r][0], items = rows[r][1], cells = [];
		if (!rdiv) continue;
		for (var c = 0; c < cols; c++) {
			cells.push(qws_el(id + "_gd_row" + r + "col" + c));
			qws_cellBob(id, g[10], cells[c], qws_add(qws_date(g[3]), "Minutes", startHour * 60 + (r * cols + c) * interval), "Minutes", interval, "", "");
		}
		qws_minHeight(cells, Math.max(cellHeight, lanes * itemHeight + 4));
		for (var i = 0; i < items.length; i++) {
			var it = items[i], first = +it[8] - skip - r * cols;
			qws_itemBob(it, g[11]);
			var last = Math.min(first + +it[9] - 1, cols - 1);
			first = Math.max(first, 0);
			if (!cells[first]) continue;
			qws_place(it, rdiv, cells[first], cells[last], qws_offset(cells[first], rdiv).top + 2 + +it[7] * itemHeight, itemHeight - 4);
		}
	}
	var top = qws_el(id + "coltop"), tdiv = qws_el(id + "_tdiv");
	if (!top || !tdiv) return;
	top.style.display = "";
	qws_minHeight([top], +g[1] * itemHeight + 4);
	for (var i = 0; i < topItems.length; i++) {
		qws_itemBob(topItems[i], g[11]);
		qws_place(topItems[i], tdiv, top, top, qws_offset(top, tdiv).top + 2 + +topItems[i][7] * itemHeight, itemHeight - 4);
	}
}

/* TimelinePro: a row of DisplayCells cells per group, the group's items in lanes over it. */
function qws_TimelineProView(data) {
	var id = data[0], groups = data[3][0], cols = +data[4], itemHeight = +data[10];
	// A cell lasts TimeInterval units of the Timescale (NotSet, Second ... Year).
	var scale = +data[13], unit = ["Seconds", "Seconds", "Minutes", "Hours", "Date", "Date", "Date", "Month", "FullYear"][scale];
	var n = +data[12] * (scale == 6 ? 7 : 1);
	this.id = id;
	for (var i = 0; i < groups.length; i++) {
		var trId = groups[i][0], lanes = +groups[i][1], items = groups[i][2], cells = [];
		var div = qws_el(trId + "_div");
		if (!div) continue;
		for (var c = 0; c < cols; c++) {
			cells.push(qws_el(trId + "_c" + c));
			qws_cellBob(id, data[6], cells[c], qws_date(data[14][c]), unit, n, "", trId.substring(id.length + 1));
		}
		qws_minHeight(cells, lanes * itemHeight + 4);
		for (var j = 0; j < items.length; j++) {
			var it = items[j], first = Math.max(+it[8], 0), last = Math.min(+it[8] + +it[9] - 1, cols - 1);
			qws_itemBob(it, data[7]);
			if (!cells[first] || !cells[last]) continue;
			qws_place(it, div, cells[first], cells[last], 2 + +it[7] * itemHeight, itemHeight - 4);
		}
	}
	// A group rendered collapsed (InitialExpandStatus) starts with its rows hidden.
	var rows = qws_TimelineProViewGlobals.groupRows(id);
	for (var i = 0; i < rows.length; i++) {
		var img = qws_el(rows[i].id + "_img");
		if (img && typeof qwsPlusImg != "undefined" && img.src == qwsPlusImg.src) rows[i].qwsCollapsed = true;
	}
	qws_TimelineProViewGlobals.refresh(id);
}

var qws_TimelineProViewGlobals = {
	/* The group header and group cell rows of a calendar: ids of the calendar id followed by
	 * "_" and the group name indexes, the cell rows ending in "_cells". */
	groupRows: function (calId) {
		var list = [], trs = document.getElementsByTagName("tr");
		for (var i = 0; i < trs.length; i++) {
			var id = trs[i].id;
			if (id && id.indexOf(calId + "_") == 0 && /^(_\d+)+(_cells)?$/.test(id.substring(calId.length))) list.push(trs[i]);
		}
		return list;
	},
	/* A row is shown when no group header above it is collapsed. */
	refresh: function (calId) {
		var rows = this.groupRows(calId);
		for (var i = 0; i < rows.length; i++) {
			var parts = rows[i].id.substring(calId.length + 1).split("_"), hidden = false, prefix = calId;
			for (var j = 0; j < parts.length - 1 && !hidden; j++) {
				prefix += "_" + parts[j];
				var header = qws_el(prefix);
				hidden = header != null && header.qwsCollapsed == true;
			}
			// A cell row is also hidden when its own group header is collapsed.
			if (!hidden && parts[parts.length - 1] == "cells") {
				var own = qws_el(rows[i].id.substring(0, rows[i].id.length - 6));
				hidden = own != null && own.qwsCollapsed == true;
			}
			rows[i].style.display = hidden ? "none" : "";
			var img = qws_el(rows[i].id + "_img");
			if (img && typeof qwsPlusImg != "undefined")
				img.src = rows[i].qwsCollapsed ? qwsPlusImg.src : qwsMinusImg.src;
		}
	},
	toggleGroup: function (calId, trId) {
		var header = qws_el(trId);
		if (!header) return;
		header.qwsCollapsed = !header.qwsCollapsed;
		this.refresh(calId);
	}
};

var qwsJSEC = {
	/* A header button of group level n ("0_", "0_1_"...): the groups of that level are
	 * collapsed and the outer levels opened, so the groups show down to that level. */
	qwsCAG: function (prefix, cellIdPrefix) {
		var calId = prefix.replace(/_g$/, ""), level = cellIdPrefix.split("_").length - 1;
		var rows = qws_TimelineProViewGlobals.groupRows(calId);
		for (var i = 0; i < rows.length; i++) {
			if (/_cells$/.test(rows[i].id)) continue;
			rows[i].qwsCollapsed = rows[i].id.substring(calId.length + 1).split("_").length >= level;
		}
		qws_TimelineProViewGlobals.refresh(calId);
	},
	/* Puts the pop-up with id divId under the element cellId. */
	qwsANC: function (cellId, divId) {
		var cell = qws_el(cellId), div = qws_el(divId);
		if (cell && div) qws_popUp(div, cell);
	}
};

var qwsCommon = {
	/* Shows a hidden element, or hides a shown one. */
	qwsTED: function (id) {
		var el = qws_el(id);
		if (el) el.style.display = el.style.display == "none" ? "block" : "none";
	}
};
