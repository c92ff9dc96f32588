// The functions that the card page calls through IJSRuntime.

// Keeps the admin header at the top of the window, with a shadow once the page has scrolled.
function activateScrollNav() {
    var header = document.querySelector("header");
    header.style.cssText += "position:sticky;top:0;z-index:1000";
    window.addEventListener("scroll", function () {
        header.style.boxShadow = window.scrollY > 0 ? "0 2px 6px rgba(0,0,0,.3)" : "";
    });
}

// Shows a short message in the corner of the page for a few seconds.
function showMessage(text, color) {
    var message = document.createElement("div");
    message.setAttribute("role", "alert");
    message.textContent = text;
    message.style.cssText = "position:fixed;top:1rem;right:1rem;z-index:3000;padding:1rem 1.5rem;border-radius:5px;color:#fff;background:" + color;
    document.body.appendChild(message);
    setTimeout(function () { message.remove(); }, 4000);
}

function AddingSuccess() {
    showMessage("Lưu thành công!", "#198754");
}

function SomethingWentWrong() {
    showMessage("Có lỗi xảy ra, vui lòng thử lại.", "#dc3545");
}
