#!/bin/sh
# Example worker for ProcessManager: for each parameter line followed by "TaskStart" it reports
# progress in brackets and ends the task with the END! marker.
while read -r parm && read -r start; do
  echo "[started $parm]"
  sleep 1
  echo "[100%]"
  printf 'END!\n'
done
