#!/bin/bash
# End-to-end cases of the launcher under Mono, run inside xvfb-run; dialogs are answered with xdotool.
cd "$(dirname "$0")/.." || exit 1
dotnet build src -nologo -v q || exit 1
tmp=$(mktemp -d); trap "rm -rf $tmp" EXIT; out=src/bin/Debug/net48; stub=stubs/Internet_UpdateOrgin/bin/Debug/net48/Internet_UpdateOrgin.exe
for v in 10.0.0.0 1.0.0.0 1.0; do dotnet build stubs/Internet_UpdateOrgin -nologo -v q -p:FileVersion=$v -p:IntermediateOutputPath=$tmp/obj$v/ -o $tmp/$v > /dev/null || exit 1; done
passed=0; failed=0
check() { if eval "$2"; then passed=$((passed+1)); else failed=$((failed+1)); echo "FAIL: $1"; cat $d/out; fi; }
# A fresh folder with a copy of the launcher and its own registry holding Release $1, once the last case's
# processes are gone (under Mono one that exits while the launcher lists processes ends its kill loop).
setup() {
    while pgrep -f "$tmp/" > /dev/null; do sleep 0.2; done
    d=$(mktemp -d -p $tmp); cp $out/InterntUpdateFather.exe* $d/; mkdir -p $d/tmp "$d/reg/LocalMachine/software/microsoft/net framework setup/ndp/v4/full"
    echo "<values><value name=\"Release\" type=\"int\">$1</value></values>" > "$d/reg/LocalMachine/software/microsoft/net framework setup/ndp/v4/full/values.xml"
}
start() { (cd $d && MONO_REGISTRY_PATH=$d/reg TMPDIR=$d/tmp timeout 60 mono InterntUpdateFather.exe "$@" 2>&1; echo "exit $?") | cat > $d/out & job=$!; }
# Clicks the dialog button named $1 until it is gone (a click that comes too early is lost); fails if it never shows.
click() {
    timeout 60 xdotool search --sync --onlyvisible --name "^$1\$" > /dev/null || return 1
    for i in 1 2 3 4 5; do
        w=$(xdotool search --onlyvisible --name "^$1\$" | head -1); [ -z "$w" ] && return
        xdotool mousemove --window $w 10 10 click 1; sleep 1
    done
}
# A copy of sleep under a process name the launcher looks for; killed() holds when the launcher ended it.
running() { mkdir -p $d/run; cp /bin/sleep $d/run/$1; $d/run/$1 60 & pid=$!; }
killed() { kill $pid 2> /dev/null; { wait $pid; } 2> /dev/null; [ $? = 137 ]; }
# Under Mono any process that exits while the launcher lists processes ends its kill loop, so a case that
# checks a kill gets up to three tries.
tries() { for i in 1 2 3; do eval "$1"; killed && return; done; false; }

setup 394254; start one two; wait $job
check "writes and starts the main program" 'cmp -s $d/Internet_UpdateOrgin.exe $stub && grep -qx "Internet_UpdateOrgin 2.0.0.0 args: one two" $d/out'

tries 'setup 461808; cp $tmp/1.0.0.0/Internet_UpdateOrgin.exe $d/; running Internet_UpdateOrgin; start a; wait $job'; k=$?
check "replaces an older main program" '[ $k = 0 ] && cmp -s $d/Internet_UpdateOrgin.exe $stub && grep -q "2.0.0.0 args: a" $d/out'

setup 461808; cp $tmp/10.0.0.0/Internet_UpdateOrgin.exe $d/; start; wait $job
check "keeps a newer main program" 'cmp -s $d/Internet_UpdateOrgin.exe $tmp/10.0.0.0/Internet_UpdateOrgin.exe && [ ! -e $d/Internet_UpdateTmp.exe ] && grep -q "10.0.0.0 args:" $d/out'

tries 'setup 461808; running InterntUpdateFather; start; wait $job'; k=$?
check "ends another copy of the launcher" '[ $k = 0 ] && grep -q "2.0.0.0 args:" $d/out'

# A browser stand-in at the download page's address, where Mono's Process.Start looks for it.
browser() { mkdir -p $d/https:/downloads.example; printf '#!/bin/sh\necho browser\n' > $d/https:/downloads.example/مرکزدانلود; chmod +x $d/https:/downloads.example/*; }
setup 394253; cp $stub $d/; browser; start; click No; wait $job
check "No opens the download page and starts the main program" 'grep -qx browser $d/out && grep -q "2.0.0.0 args:" $d/out'
setup 394253; browser; start; click No; wait $job
check "No with no main program yet opens the page and ends" 'grep -qx browser $d/out && grep -qx "exit 0" $d/out'

setup 394253; cp $stub $d/; mkdir $d/www; cp $tmp/10.0.0.0/Internet_UpdateOrgin.exe $d/www/ndp.exe
python3 -m http.server 8461 --bind 127.0.0.1 -d $d/www > /dev/null 2>&1 & server=$!; sleep 1
sed -i "s#https://downloads.example/[^\"]*#http://127.0.0.1:8461/ndp.exe#" $d/InterntUpdateFather.exe.config; start; click Yes; wait $job; kill $server
check "Yes downloads and starts the installer" 'cmp -s $d/tmp/ndp.exe $d/www/ndp.exe && grep -q "10.0.0.0 args:" $d/out && ! grep -q "2.0.0.0" $d/out'

setup 394253; cp $stub $d/; sed -i "s#https://downloads.example/[^\"]*#http://127.0.0.1:1/ndp.exe#" $d/InterntUpdateFather.exe.config
start; click Yes && click OK; shown=$?; wait $job
check "a failed download shows the error and ends" '[ $shown = 0 ] && grep -qx "exit 0" $d/out && ! grep -q "args:" $d/out'

setup 461808; cp $tmp/1.0/Internet_UpdateOrgin.exe $d/; start; click OK; shown=$?; wait $job
check "a two-part version shows the error and still starts" '[ $shown = 0 ] && grep -q "1.0 args:" $d/out'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
