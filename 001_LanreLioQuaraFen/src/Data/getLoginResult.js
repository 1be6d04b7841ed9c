// 0 when the page shows the logged-in marker, else the text of the portal's error, else 1.
(function () {
	if (document.getElementById('logout')) {
		return 0;
	}
	var error = document.querySelector('.error');
	return error ? error.textContent.trim() : 1;
})();
