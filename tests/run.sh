#!/bin/bash
# Starts the site and calls each job as the page does.
set -m
bash start.sh > /tmp/hr-site.log 2>&1 &
trap "kill -- -$!" EXIT
passed=0 failed=0 cy="1,Cy,Cy@hr,555,Cy St"
call() { curl -s -H 'Content-Type: application/json; charset=utf-8' -d "$2" 127.0.0.1:8080/hr_webservice.asmx/$1 |
    python3 -c 'import json, sys; print(";".join(",".join(map(str, e.values())) for e in json.load(sys.stdin)["d"]))'; }
edit() { call EditEmployeeData "{\"employeeId\":\"$1\",\"editedName\":\"$2\",\"editedEmail\":\"$2@hr\",
    \"editedPhone\":\"555\",\"editedAddress\":\"$2 St\",\"action_mode\":\"$3\"}"; }
check() { if [ "$2" = "$3" ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL $1: $2"; fi; }
for i in $(seq 60); do list=$(call GetEmployeeDetails {} 2> /dev/null) && break; list=down; sleep 2; done
check list "$list" ""
check add "$(edit 0 Ann Insert > /dev/null; edit 0 Bob Insert)" "1,Ann,Ann@hr,555,Ann St;2,Bob,Bob@hr,555,Bob St"
check edit "$(edit 1 Cy Update)" "$cy;2,Bob,Bob@hr,555,Bob St"
check delete "$(call DeleteEmployeeData '{"employeeId":"2"}')" "$cy"
check "delete missing" "$(call DeleteEmployeeData '{"employeeId":"9"}')" "$cy"
check page "$(chromium --headless --no-sandbox --disable-gpu --no-first-run --disable-background-networking \
    --disable-component-update --disable-sync --user-data-dir="$(mktemp -d)" --virtual-time-budget=10000 \
    --dump-dom http://127.0.0.1:8080/ 2> /dev/null | grep -o '<td>Cy</td>')" "<td>Cy</td>"
echo "$passed passed, $failed failed"
[ $failed = 0 ]
