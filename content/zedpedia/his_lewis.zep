{
Lewis
History
2
zedphoto
0
0
}
{
A page of the history files.
}
