<%@ Page Language="C#" AutoEventWireup="true" CodeFile="_Default.aspx.cs" Inherits="_Default" %>
<!DOCTYPE html>
<html>
<head><title>Employees</title></head>
<body>
<table border="1"><tr><th>id</th><th>Name</th><th>Email</th><th>Phone</th><th>Address</th></tr><tbody id="list"></tbody></table>
Name <input id="Name" /> Email <input id="Email" /> Phone <input id="Phone" /> Address <input id="Address" />
<button type="button" onclick="save()">Save</button>
<script>
var fields = ['Name', 'Email', 'Phone', 'Address'], editedId = '0', input = f => document.getElementById(f);
function call(method, data) {
    var request = new XMLHttpRequest();
    request.open('POST', 'hr_webservice.asmx/' + method);
    request.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
    request.onload = () => draw(JSON.parse(request.responseText).d);
    request.send(JSON.stringify(data));
}
function draw(employees) {
    input('list').innerHTML = '';
    employees.forEach(e => {
        var row = input('list').insertRow();
        ['id'].concat(fields).forEach(f => row.insertCell().textContent = e[f]);
        row.insertCell().innerHTML = '<button type="button">Edit</button><button type="button">Delete</button>';
        row.cells[5].children[0].onclick = () => { editedId = String(e.id); fields.forEach(f => input(f).value = e[f]); };
        row.cells[5].children[1].onclick = () => call('DeleteEmployeeData', { employeeId: String(e.id) });
    });
}
function save() {
    var data = { employeeId: editedId, action_mode: editedId == '0' ? 'Insert' : 'Update' };
    fields.forEach(f => { data['edited' + f] = input(f).value; input(f).value = ''; });
    editedId = '0';
    call('EditEmployeeData', data);
}
call('GetEmployeeDetails', {});
</script>
</body>
</html>
