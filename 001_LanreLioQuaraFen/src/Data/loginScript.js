// Fills the portal's login form with the credentials ({0}, {1}) and submits it: 0, or 1 when the page has no login form.
(function () {
	var form = document.getElementById('loginForm');
	if (!form) {
		return 1;
	}
	form.elements['username'].value = '{0}';
	form.elements['password'].value = '{1}';
	form.submit();
	return 0;
})();
