#!/bin/sh
# Test worker for ProcessManager: reads the parameter line and "TaskStart", reports one
# bracketed progress text, then the parameter and the end marker; the parameter "quit" makes it
# stop before any output.
while read -r parm && read -r start; do
  [ "$parm" = quit ] && exit
  echo "[50%]"
  printf '%s\nEND!\n' "$parm"
done
