#!/bin/bash
# The forum's tests: serves a copy of src/WapForum through start.sh on its own loopback ports
# with a fresh database, posts forms as a WAP browser would, and checks the pages and the rows.
root=$(cd "$(dirname "$0")/.." && pwd)
tmp=$(mktemp -d)
cp -r "$root/src/WapForum" "$tmp/site"
db=$tmp/site/App_Data/ZoomLa.db
rm -f "$db"
sqlite3 "$db" < "$tmp/site/App_Data/schema.sql"
sqlite3 "$db" "INSERT INTO ZL_User (UserName, UserExp) VALUES ('alice', 95), ('bob', 5495), ('carol', 6495);"
bash "$root/start.sh" "$tmp/site" 18080 19000 > "$tmp/start.log" 2>&1 &
pid=$!
trap 'kill $pid; wait $pid; rm -rf "$tmp"' EXIT
U=http://127.0.0.1:18080/Wap/WapForum

post() # PAGE field=value ...: the page's text
{
    local page=$1 args=()
    shift
    for f in "$@"; do args+=(--data-urlencode "$f"); done
    curl -s "${args[@]}" "$U/$page"
}
redirect() { curl -s -o /dev/null -w '%{http_code} %{redirect_url}' "$@"; }
q() { sqlite3 "$db" "$1"; }
passed=0
failed=0
check() # NAME CONDITION...
{
    local name=$1
    shift
    if "$@"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $name"; fi
}
has() { [[ $1 == *"$2"* ]]; }
hasnt() { [[ $1 != *"$2"* ]]; }
like() { [[ $1 == $2 ]]; }

for i in $(seq 120); do has "$(post Default.aspx log=alice_1)" '交友社区' && break; sleep 1; done

# job 7: add a class
form=$(post EditClass.aspx log=alice_1 menu=add)
check 'add class form' has "$form" "<select name='classid'>"
check 'add class' has "$(post EditClass.aspx log=alice_1 classname=闲聊 classid=0)" '添加成功'
check 'class stored' [ "$(q 'SELECT Name, ClassId FROM ZL_WapForum_Class')" = '闲聊|0' ]
post EditClass.aspx log=alice_1 classname=空类 classid=1 > /dev/null
post EditClass.aspx log=alice_1 > /dev/null
check 'plain visit adds no class' [ "$(q 'SELECT COUNT(*) FROM ZL_WapForum_Class')" = 2 ]

# job 6: new post, through the form's own 发帖 link; GetGrade of each poster
form=$(post Post.aspx log=alice_1 classid=1)
href=$(grep -o '<br/><anchor>发帖<go href="[^"]*"' <<< "$form" | sed 's/.*href="//; s/"$//')
check 'post form links to its page' [ "$href" = Post.aspx ]
check 'post' has "$(post "$href" log=alice_1 menu=post classid=1 title=alice帖 content=你好)" '发帖成功!'
post Post.aspx log=bob_1 menu=post classid=1 title=bob帖 content=x > /dev/null
post Post.aspx log=carol_1 menu=post classid=1 title=carol帖 content=x > /dev/null
check 'post stored' [ "$(q 'SELECT Title, Content, ClassId, UserId FROM ZL_WapForum_Post WHERE Id = 1')" = 'alice帖|你好|1|1' ]
check 'grade 95 -> 100, 1; 5495 -> 5500, 10; 6495 -> 6500, 11' \
    [ "$(q 'SELECT UserExp || "," || GroupID FROM ZL_User ORDER BY UserID' | tr '\n' ' ')" = '100,1 5500,10 6500,11 ' ]

# job 1: forum home
home=$(post Default.aspx log=alice_1)
check 'home title' has "$home" "title='ZoomLa交友社区'"
check 'home newest' has "${home%%类别：*}" '最新帖子'
check 'home newest post' has "${home%%类别：*}" 'alice帖<go href="ViewPost.aspx" method="post"><postfield name="log" value="alice_1"/><postfield name="id" value="1"/></go></anchor></td><td>作者:alice'
check 'home class posts' has "${home#*类别：<anchor>闲聊}" 'carol帖'
check 'home empty class' has "${home#*空类}" '暂无帖子!'

# job 3: a class's posts
page=$(post ClassPost.aspx log=alice_1 id=1)
check 'class post link' has "$page" '<postfield name="classid" value="1"/>'
check 'class posts newest first' like "$page" '*carol帖*bob帖*alice帖*'
check 'class without posts' has "$(post ClassPost.aspx log=alice_1 id=2)" '暂无帖子'

# job 4: read a post
page=$(post ViewPost.aspx log=alice_1 id=1)
check 'view post' like "$page" '*标题: alice帖*作者:alice*发表时间:*内容:你好*'
check 'view unknown post' hasnt "$(post ViewPost.aspx log=alice_1 id=99)" '标题'

# job 5: reply
check 'reply form' has "$(post ViewPost.aspx log=bob_1 id=1 menu=replay)" '<postfield name="menu" value="submit"/>'
post ViewPost.aspx log=bob_1 id=1 menu=submit title=re content=第一 > /dev/null
post ViewPost.aspx log=carol_1 id=1 menu=submit title=re content=第二 > /dev/null
post ViewPost.aspx log=alice_1 id=2 menu=submit title=re content=第三 > /dev/null
check 'reply stored' [ "$(q 'SELECT PostId, UserId, Title, Content FROM ZL_WapForum_Replies WHERE Id = 1')" = '1|2|re|第一' ]
check 'reply exp and grade' [ "$(q 'SELECT UserExp || "," || GroupID FROM ZL_User WHERE UserID = 2')" = '5505,10' ]
check 'replies numbered' has "$(post ViewPost.aspx log=alice_1 id=1)" '1.第一</td><td>回复人:bob</td></tr><tr><td align='"'center'"'>2.第二</td><td>回复人:carol'

# job 2: best posts: most replies first, none without replies
page=$(post Default.aspx log=alice_1 menu=Best)
best=${page%%类别：*}
check 'best posts' like "$best" '*精华帖子*alice帖*作者:alice */*/*bob帖*'
check 'best without replies' hasnt "$best" 'carol帖'

# home: at most 15 posts, newest first
for i in $(seq 10 25); do q "INSERT INTO ZL_WapForum_Post (Title, ClassId, UserId, PostTime) VALUES ('n$i', 0, 1, '2030-01-01 00:00:$i')"; done
newest=$(post Default.aspx log=alice_1)
newest=${newest%%类别：*}
check 'home lists 15' [ "$(grep -o 'ViewPost.aspx' <<< "$newest" | wc -l)" = 15 ]
check 'home newest first' like "$newest" '*n25*n24*n11*'
check 'home leaves out the 16th' hasnt "$newest" 'n10'

# job 8: edit a class
check 'edit class form' has "$(post EditClass.aspx log=alice_1 menu=update id=1)" "value='闲聊'"
check 'edit class' has "$(post EditClass.aspx log=alice_1 id=1 classname=灌水 classid=0)" '修改成功'
check 'class saved' [ "$(q 'SELECT Name FROM ZL_WapForum_Class WHERE Id = 1')" = '灌水' ]
check 'edit unknown class' has "$(post EditClass.aspx log=alice_1 id=99 classname=x classid=0)" '修改失败'

# stored text with markup characters is written encoded
post Post.aspx log=alice_1 menu=post classid=1 'title=Tom & Jerry' 'content=1 < 2' > /dev/null
id=$(q "SELECT Id FROM ZL_WapForum_Post WHERE Title = 'Tom & Jerry'")
post ViewPost.aspx log=bob_1 id=$id menu=submit title=re 'content=a & b' > /dev/null
post EditClass.aspx log=alice_1 id=2 "classname=Tom's" classid=0 > /dev/null
check 'post text encoded' like "$(post ViewPost.aspx log=alice_1 id=$id)" '*标题: Tom &amp; Jerry*内容:1 &lt; 2*1.a &amp; b*'
check 'home titles and class names encoded' like "$(post Default.aspx log=alice_1)" '*Tom &amp; Jerry*类别：<anchor>Tom&#39;s*'
check 'class posts titles encoded' has "$(post ClassPost.aspx log=alice_1 id=1)" 'Tom &amp; Jerry<go'
check 'class name encoded in its form' like "$(post EditClass.aspx log=alice_1 menu=update id=2)" "*value='Tom&#39;s'*>Tom&#39;s</option>*"

# no login
check 'post without login' [ "$(redirect -d log= "$U/Post.aspx")" = '302 http://127.0.0.1:18080/Wap/Waplogin.aspx' ]
check 'reply without login' [ "$(redirect -d id=1 -d menu=submit -d content=x "$U/ViewPost.aspx")" = '302 http://127.0.0.1:18080/Wap/Waplogin.aspx' ]

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
