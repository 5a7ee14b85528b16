// Button It! page script: swaps each button's image between its GUI-state images.
// The images are Images/<button>-<state>{extension}; the page's own button shows its Selected states.
var SM_selectedPage;
var SM_buttons = {};

// Takes pairs of names: the button's image name, then the name of the page it belongs to.
function SM_preloadButtons() {
	for (var i = 0; i + 1 < arguments.length; i += 2) {
		var name = arguments[i];
		var prefix = (arguments[i + 1] == SM_selectedPage) ? 'Selected' : 'Unselected';
		var normal = new Image();
		normal.src = 'Images/' + name + '-' + prefix + '{extension}';
		var over = new Image();
		over.src = 'Images/' + name + '-' + prefix + 'MouseOver{extension}';
		SM_buttons[name] = { normal: normal, over: over };
		SM_show(name, 'normal');
	}
}

function SM_show(name, state) {
	var img = document.getElementById(name);
	if (img && SM_buttons[name]) {
		img.src = SM_buttons[name][state].src;
	}
}

function SM_over(name) {
	SM_show(name, 'over');
}

function SM_out(name) {
	SM_show(name, 'normal');
}
